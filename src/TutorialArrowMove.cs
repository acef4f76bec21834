/*
 * Cycles through the arrows, one per second, bobbing the current arrow up and down from its
 * starting local height. Awake records each arrow's starting position and OnEnable restarts at the
 * first arrow; the arrays must not be empty.
 */
using UnityEngine;

public class TutorialArrowMove : MonoBehaviour
{
    public GameObject[] arrows;
    const float TIMELENGTH = 1.0f;
    public int index = 0;
    float timer = 0.0f;
    Vector3 initPos;
    Vector3 [] initArrowPos;
    void Awake() {
        initArrowPos = new Vector3[arrows.Length];
        for (int i = 0; i < arrows.Length; i++) {
            initArrowPos[i] = arrows[i].transform.localPosition;
        }
    }
	void OnEnable () {
    timer = 0;
    index = 0;
    initPos = initArrowPos[0];
	}
	
	void Update ()
    {
        timer += Time.deltaTime;
        if (timer > TIMELENGTH)
        {
            timer = 0;
            index++;
            index = index % arrows.Length;
            if (index >= 0 && index < arrows.Length) {
                initPos = initArrowPos[index];
            }
        }
        if (index >= 0 && index < arrows.Length)
        {
            // The offset is 5·sin(5π·t), giving 2.5 swings per second with amplitude 5. Near t = 1
            // it is back to about 0, so the arrow being left rests close to its start.
            arrows[index].transform.localPosition = new Vector3(arrows[index].transform.localPosition.x, initPos.y + 5 * Mathf.Sin(Mathf.PI * 5 * timer / TIMELENGTH), arrows[index].transform.localPosition.z);
        }
	}
}
