/*
 * Exit confirmation dialog. The yes button (id 0) quits the application. The no button (id 1)
 * dismisses the dialog and asks Platform to hide the small full-screen view and show the feature
 * view.
 */
using UnityEngine;

public class DialogExitController : MonoBehaviour, OnButtonClickListener {

	public GameObject buttonYes;
	public GameObject buttonNo;
	
	void Awake () {
		GameHelper.InitButtonClickListener(buttonYes, 0, this);
		GameHelper.InitButtonClickListener(buttonNo, 1, this);
	}
	
	public void Hide() {
        GameHelper.DismissDialog(this);
		Platform.HideFullScreenSmall();
        Platform.ShowFeatureView();
	}

	public void Init() {
	}

	public void OnButtonClick(int buttonId) {
		switch (buttonId) {
			case 0:
                Application.Quit();
				break;
			case 1:
				Hide();
				break;
            case 2:
                Platform.ShowMoreGames();
                break;
		}
	}
}
