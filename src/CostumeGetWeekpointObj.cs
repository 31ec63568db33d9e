using UnityEngine;

public class CostumeGetWeekpointObj : MonoBehaviour
{
	public enum WeekpointType
	{
		Weekpoint,
	}
	public WeekpointType type = WeekpointType.Weekpoint;
	[SerializeField]
	UISprite sprite;
	public bool isHit = false;

	public int id;
	
	public float distance { get; private set;}
	
	internal void Initialize(WeekpointType type, float scale, bool isActive = true)
	{
		#if UNITY_EDITOR
		name = type.ToString();
		#endif
		this.type = type;
		gameObject.SetActive(isActive);
		isHit = !isActive;
		
		float ratio = 1f/scale;
		transform.localScale = new Vector3(ratio,ratio,ratio);
		sprite.enabled = false;
	}
	
	internal bool IsHit(Vector2 circlePos, float r = 0)
	{	
		if(this.isHit){
			return false;
		}

		r *= transform.lossyScale.x;
		distance = Vector2.Distance(circlePos, transform.position);
		
		if(r <= 0){
			return true;
		}
		
		return distance < r;
	}
	

	internal void Hit()
	{
		isHit = true;
		sprite.enabled = true;
		Animator animator = sprite.GetComponent<Animator>();

		if(type == WeekpointType.Weekpoint){
			animator.Play("Weekpoint_Success");
		}
	}
	
	internal void HitNear()
	{
	}
	
	public void OnFinishedAnimation()
	{
	}
}
