/*
 * Shows a non-negative integer as a row of digit sprites, naming each sprite from a base prefix
 * plus the digit character, with a separate sprite for commas. SetNumber formats the value, clones
 * the first sprite to add slots when the text is longer than the row, repositions the post sprite,
 * then fills the slots left- or right-aligned and disables unused ones. SetColor and
 * PlayCounterAnim act on the same array, including any added clones.
 */
using UnityEngine;

public class NumberSprites : MonoBehaviour
{
	public enum eFillMode {
		None,
		Left,
		Right,
	}

	[SerializeField] private UISprite[] sprites;
	[SerializeField] private string baseName = "Num00_0";
	[SerializeField] private bool isDispComma;
	[SerializeField] private bool isDispZero = true;
	[SerializeField] private bool isDispSingleZero = true;
	[SerializeField] private UISprite preSprite = null;
	[SerializeField] private UISprite postSprite = null;
	readonly string sprComma = "Num00_15"; 
	string stringNumber;
	[SerializeField] private eFillMode fillMode;
	int m_num;
	
	public int num{
		set{SetNumber(value);}
		get{return m_num;}
	}

	public void SetNumber(int value){
		m_num = value;
		if(sprites == null || sprites.Length <= 0){return;}
		// A negative value blanks every slot's sprite name but leaves the slots enabled, and m_num
		// still stores the negative value.
		if(value < 0){
			for(int i = 0; i < sprites.Length; i++){
				sprites[i].spriteName = string.Empty;
			}
			return;
		}

		string format = "D";
		// Example: with commas, 12345 becomes "12,345", which needs six slots; with zero padding
		// and four slots, 7 becomes "0007".
		if(isDispComma){
			format = "#,0";
		}else if(isDispZero){
			format = "D" + sprites.Length;
		}else{
			format = "D";
		}
		stringNumber = value.ToString(format);
		var digit = stringNumber.Length;
		if(sprites.Length < digit){
			// The spacing between slots is the offset from slot 0 to slot 1, so growing needs at
			// least two slots.
			if(sprites.Length<2){
				Debug.LogError("NumberSprites.SetNumber error : NumberSprites must have members more than 2 sprites.");
				return;
			}
			int start_index = sprites.Length;
			System.Array.Resize(ref sprites, digit);
			for(int i = start_index; i < sprites.Length; i++){
				GameObject target_obj = NGUITools.AddChild(sprites[0].transform.parent.gameObject, sprites[0].gameObject);
				target_obj.SetActive(true);
				var diff = sprites[1].transform.localPosition - sprites[0].transform.localPosition;
				// After the resize, slot i-1 is the slot just placed, so each clone lands one step
				// past it.
				target_obj.transform.localPosition = sprites[i-1].transform.localPosition + diff;
				sprites[i] = target_obj.GetComponent<UISprite>();
				if(postSprite != null)postSprite.transform.localPosition += diff;
			}
		}else if(sprites.Length > digit){
			if(postSprite != null && sprites.Length >= 2){
				var diff = sprites[1].transform.localPosition - sprites[0].transform.localPosition;
				// Places the post sprite one slot past the last shown digit, measured from slot 0
				// by the step between slots.
				var posx = sprites[0].transform.localPosition.x + (diff.x)*digit;
				postSprite.transform.localPosition = new Vector3(posx, postSprite.transform.localPosition.y, postSprite.transform.localPosition.z);
			}
		}
		if(fillMode == eFillMode.Left || fillMode == eFillMode.None){
		for(int i = 0; i < sprites.Length; i++){
			if(i < stringNumber.Length){
				sprites[i].enabled = true;
				if(stringNumber[i] == ','){
					sprites[i].spriteName = sprComma;
				}else{
					sprites[i].spriteName = baseName + stringNumber[i];
				}
			}else{
				sprites[i].enabled = false;
			}
		}	
		}else{
			for(int i = 0; i < sprites.Length; i++){
				// Example: with five slots and "42", the offset is 3, so slots 0 to 2 are hidden
				// and slots 3 and 4 show 4 and 2.
				var charIndex = i-(sprites.Length-stringNumber.Length);
				if(charIndex < 0){
					sprites[i].enabled = false;
				}else{
					sprites[i].enabled = true;
					if(stringNumber[charIndex] == ','){
						sprites[i].spriteName = sprComma;
					}else{
						sprites[i].spriteName = baseName + stringNumber[charIndex];
					}
				}
			}
		}
	}
	public void SetColor(Color color){
		foreach(UISprite sprite in sprites){
			sprite.color = color;
		}
		if(preSprite){
			preSprite.color = color;
		}
		if(postSprite){
			postSprite.color = color;
		}
	}

	public void PlayCounterAnim()
	{
		for(int i = 0; i < sprites.Length; ++i){
			Animator anim = sprites[i].GetComponent<Animator>(); 
			anim.enabled = true;
			// Rebind resets the animator so the clip replays from its start.
			anim.Rebind();
			anim.Play("counterAnim");
		}
	}
}
