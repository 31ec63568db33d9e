/*
 * Opens the Play Store review page on request; the three review-prompt event handlers only write
 * their own name to the debug log.
 */
using UnityEngine;

public class AskForReviewCall : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void AskForReview(){
		EtceteraAndroid.openReviewPageInPlayStore( false );
	}

	void askForReviewDontAskAgainEvent()
	{
		Debug.Log( "askForReviewDontAskAgainEvent" );
	}
	
	
	void askForReviewRemindMeLaterEvent()
	{
		Debug.Log( "askForReviewRemindMeLaterEvent" );
	}
	
	
	void askForReviewWillOpenMarketEvent()
	{
		Debug.Log( "askForReviewWillOpenMarketEvent" );
	}
}
