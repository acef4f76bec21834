/*
 * Drives a ready dialog that opens either in game or from level selection. Awake wires three
 * buttons to OnButtonClick by id and reads a first-open flag that turns on the finger tutorial. In
 * level selection, init must set the level index before Start is pressed. The gift button puts a
 * random arrow id into the static Try_ArrowId, shows that arrow and its stability, and may later
 * show an ad. The static useingame is set when a gift opens and cleared by Close in level
 * selection or by Escape.
 */
using UnityEngine;
using System.Collections;

public class DialogReady : MonoBehaviour,OnButtonClickListener {

	public LevelScene levelScene;
	public GameController gamecontrol;
	public static int Try_ArrowId = 0;
	public ArrowTypeChanger ReadyArrow;
	public GameObject paticle;
	public UIButton Start;
	public UIButton Close;
	public UIButton Gift;
	public GameObject ads;
	public GameObject finger;
	public GameObject property;
	public UILabel property_text;
	public bool pageIngame;
	private int LevelIndex;
	private bool tutorial = false;
	private bool pageInSelectLevel=false;
	public static bool useingame;
	public GameObject pos1;
	public GameObject pos2;

	void Awake () {
		// Ids 0, 1 and 2 select the Start, Gift and Close cases in OnButtonClick.
		GameHelper.InitButtonClickListener(Start,0,this);
		GameHelper.InitButtonClickListener(Gift,1,this);
		GameHelper.InitButtonClickListener(Close,2,this);
		// A stored 0, or no key, means Start has never been pressed, so the tutorial finger shows.
		// Pressing Start stores 1.
		tutorial = PlayerPrefs.GetInt ("FIRST_OPENGIFT",0) == 0;
	}

	public void OnButtonClick(int buttonId){
		switch(buttonId){
		case 0:
			if(pageIngame){
				GameVar.PressNextEnterScence = false;
				gamecontrol.ShowPanel(Panels.PANEL_GAME_BEGIN,true);
				gamecontrol.ChangeArrowState();
				gameObject.SetActive(false);
				PlayerPrefs.SetInt ("FIRST_OPENGIFT",1);
			}else{
				levelScene.SelectLevelSmall(LevelIndex);
				PlayerPrefs.SetInt ("FIRST_OPENGIFT",1);
			}
			tutorial = false;
			break;
		case 1:
			openGift();
			break;
		case 2:
			if(pageIngame){
				GameVar.PressNextEnterScence = false;
				gamecontrol.ShowPanel(Panels.PANEL_GAME_BEGIN,true);
				gameObject.SetActive(false);
			}else{
					gameObject.SetActive(false);
					useingame = false;
			}
			break;
		}
	}

	private void openGift(){
		Gift.gameObject.SetActive(false);
		// The integer Range excludes its upper bound, so the id is 1 through 9. It indexes
		// Var.arrowStability.
		Try_ArrowId = UnityEngine.Random.Range(1,10);
		
		ReadyArrow.gameObject.SetActiveRecursively(true);
		property.SetActiveRecursively(true);
		property_text.text = string.Empty+Var.arrowStability[Try_ArrowId];
		paticle.SetActiveRecursively(true);
		ReadyArrow.ChangeArrow(Try_ArrowId,true);
		useingame = true;
		finger.SetActive(true);
		setfinger(pos2.transform);
		StartCoroutine(waitforsecondtoshowAd()); 
	}

	IEnumerator waitforsecondtoshowAd(){
		yield return new WaitForSeconds(0.8f);
		// No ad is shown during the tutorial. Otherwise setting handAd makes HomeKey skip its own
		// ad on the next resume.
		if(!tutorial){
			RiseSdk.Instance.ShowAd("custom");
			HomeKey.handAd = true;
		}	
	}

	private void setfinger(Transform trans){
		finger.transform.position = trans.position;
		TweenScale tween = finger.transform.GetComponent<TweenScale>();
		tween.ResetToBeginning();
	}

	public void init(int index){
		this.LevelIndex = index;
		if(tutorial){
			finger.SetActive(true);
			ads.SetActive(false);
			setfinger(pos1.transform);
		}
		else{
			finger.SetActive(false);
		}
		property.SetActive(false);
		Gift.transform.GetComponent<Animation>().Play();
	}

	private void OnDisable(){
		if(ReadyArrow != null && paticle != null){
			ReadyArrow.gameObject.SetActiveRecursively(false);
			paticle.SetActiveRecursively(false);
		}
	}

	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			this.gameObject.SetActive(false);
			useingame = false;
		}
	}
}
