/*
 * Switches among three snow effects with on-screen debug buttons. Each button turns on its own
 * effect and turns off the other two, Close turns off all three, and Start turns all of them off
 * so none runs until one is picked.
 */
using UnityEngine;
public class Snow : MonoBehaviour {
    public GameObject Blizzard, FastSnow, FluffySnow;
    /// <summary>
    /// OnGUI runs for each GUI event, and GUILayout.Button returns true only on the event that
    /// completes a click.
    /// </summary>
    void OnGUI() {
        if (GUILayout.Button("Blizzard")) {
            Blizzard.SetActiveRecursively(true);
            FastSnow.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
        if (GUILayout.Button("FastSnow")) {
            FastSnow.SetActiveRecursively(true);
            Blizzard.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
        if (GUILayout.Button("FluffySnow")) {
            FluffySnow.SetActiveRecursively(true);
            Blizzard.SetActiveRecursively(false);
            FastSnow.SetActiveRecursively(false);
        }
        if (GUILayout.Button("Close")) {
            Blizzard.SetActiveRecursively(false);
            FastSnow.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
    }
	void Start () {
        Blizzard.SetActiveRecursively(false);
        FastSnow.SetActiveRecursively(false);
        FluffySnow.SetActiveRecursively(false);
   }	
}
