/*
 * TutorialCheck runs at start and has an empty body, as does Update.
 */
using UnityEngine;

/// <summary>
/// ショップのメイン　
/// </summary>
public class ShopMain : MonoBehaviour
{
	void Start()
	{
		TutorialCheck();
    }

    void TutorialCheck()
    {

    }

	void Update()
	{
	}
}
