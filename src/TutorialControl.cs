/*
 * Shows a paged tutorial popup for a given tutorial kind. ShowTutorial loads localized page
 * strings into tutorialTextList and shows the first. The next and back handlers move
 * tutorialTextListPos through the pages, closing the popup when it runs past either end.
 * nowTutorialKind keeps the last kind so the tutorial button can reopen it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialControl : MonoBehaviour 
{
	public GameObject goTutorial;
	public GameObject goTutoBackButton;
	public GameObject goTutoNextButton;
	public Text textTitle;
	public Text TextTutorial;
	/// <summary>
	/// Pages of the current tutorial, rebuilt on every ShowTutorial call.
	/// </summary>
	List<string> tutorialTextList = new List<string>();
	/// <summary>
	/// Index of the page on screen; it is left at -1 or Count after the popup closes, and each
	/// known kind resets it to 0.
	/// </summary>
	int tutorialTextListPos;
	CALMENO.TutorialKinds nowTutorialKind;



	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	/// <summary>
	/// 튜토리얼 설명 버튼 클릭
	/// </summary>
	public void ClickTutorialButton()
	{
		// Reopens the last shown kind from its first page.
		ShowTutorial(nowTutorialKind);
	}
	/// <summary>
	/// 튜토리얼 설명창 보여주기
	/// </summary>
	/// <param name="tutorialKind">Tutorial kind.</param>
	public void ShowTutorial(CALMENO.TutorialKinds tutorialKind)
	{
		nowTutorialKind = tutorialKind;
		goTutorial.SetActive(true);
		// Both buttons start hidden, and each case enables Next only when it has more than one
		// page.
		goTutoBackButton.SetActive(false);
		goTutoNextButton.SetActive(false);

		// An unlisted kind leaves the list empty and keeps the earlier title, text and position.
		tutorialTextList.Clear();		
		switch(tutorialKind)
		{
		case CALMENO.TutorialKinds.eBattleMode:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0356");
			tutorialTextList.Add(BData.GetStrings("UI0357"));

			// Single-page kinds show their only page with both buttons hidden.
			TextTutorial.text = tutorialTextList[0];

			break;
		case CALMENO.TutorialKinds.eActionCard:
			tutorialTextListPos = 0;

			// Three pages, so Next starts visible and Back appears after the first step.
			goTutoNextButton.SetActive(true);
			goTutoBackButton.SetActive(false);
			textTitle.text = BData.GetStrings("UI0225");
			tutorialTextList.Add(BData.GetStrings("UI0226"));
			tutorialTextList.Add(BData.GetStrings("UI0227"));
			tutorialTextList.Add(BData.GetStrings("UI0228"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eDungeon:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0231");
			tutorialTextList.Add(BData.GetStrings("UI0232"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eBattleReward:
			tutorialTextListPos = 0;

			// Two pages, so one Next press reaches the last page and hides Next.
			goTutoNextButton.SetActive(true);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0240");
			tutorialTextList.Add(BData.GetStrings("UI0241"));
			tutorialTextList.Add(BData.GetStrings("UI0242"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eMonsterSet:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0243");
			tutorialTextList.Add(BData.GetStrings("UI0244"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eBattle:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0245");
			tutorialTextList.Add(BData.GetStrings("UI0246"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eDungeonSet:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0247");
			tutorialTextList.Add(BData.GetStrings("UI0248"));

			TextTutorial.text = tutorialTextList[0];
			break;

		case CALMENO.TutorialKinds.eRoomSpecialModiList:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0249");
			tutorialTextList.Add(BData.GetStrings("UI0250"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eRoomSpecialModi:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0249");
			tutorialTextList.Add(BData.GetStrings("UI0251"));

			TextTutorial.text = tutorialTextList[0];
			break;

		case CALMENO.TutorialKinds.eMonsterSpeicalModiList:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0252");
			tutorialTextList.Add(BData.GetStrings("UI0253"));

			TextTutorial.text = tutorialTextList[0];
			break;
		case CALMENO.TutorialKinds.eMonsterSpeicalModi:
			tutorialTextListPos = 0;

			goTutoNextButton.SetActive(false);
			goTutoBackButton.SetActive(false);

			textTitle.text = BData.GetStrings("UI0252");
			tutorialTextList.Add(BData.GetStrings("UI0254"));

			TextTutorial.text = tutorialTextList[0];
			break;
		}
	}
	/// <summary>
	/// 튜토리얼 설명창 감추기
	/// </summary>
	public void CloseTutorial()
	{
		// Only hides the popup; the page list and position stay until the next ShowTutorial.
		goTutorial.SetActive(false);
	}
	/// <summary>
	/// 튜토리얼 다음버튼 클릭
	/// </summary>
	public void OnClickTutorialNextButton()
	{
		// With three pages, Next from page 0 shows page 1 and Back, and from page 1 shows page 2
		// and hides Next; a position past the last page closes the popup.
		tutorialTextListPos++;
		Debug.Log("tutorialTextListPos:"+tutorialTextListPos);

		if(tutorialTextListPos >= tutorialTextList.Count)
		{
			CloseTutorial();
		}
		else
		{
			TextTutorial.text = tutorialTextList[tutorialTextListPos];

			if(tutorialTextListPos > 0)
			{
				goTutoBackButton.SetActive(true);
			}

			if(tutorialTextListPos == tutorialTextList.Count-1)
			{
				goTutoNextButton.SetActive(false);
			}
		}
	}
	/// <summary>
	/// 튜토리얼 이전버튼 클릭
	/// </summary>
	public void OnClickTutorialBackButton()
	{
		// Back mirrors Next: below 0 it closes, otherwise it shows the page, re-enables Next and
		// hides Back on page 0.
		tutorialTextListPos--;
		Debug.Log("tutorialTextListPos:"+tutorialTextListPos);

		if(tutorialTextListPos < 0)
		{
			CloseTutorial();
		}
		else
		{
			TextTutorial.text = tutorialTextList[tutorialTextListPos];

			goTutoNextButton.SetActive(true);

			if(tutorialTextListPos == 0)
			{
				goTutoBackButton.SetActive(false);
			}
		}
	}
}
