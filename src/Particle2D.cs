/*
 * Runs a pool of drifting particles that spawn above the top of the NGUI screen area and fall
 * until they leave the sides or the bottom. The first elementCount slots of elements are the live
 * ones. Alloc hands out the next slot, creating its object from the prefab on first use, and
 * DeleteAt swaps a dead slot past the end. Update converts frame time to milliseconds and spawns
 * one particle per frequency milliseconds.
 */
using UnityEngine;

public class Particle2D : MonoBehaviour
{
	public int cap;

	public int RADIUS = 40;
	public int frequency = 100;

	public float minRadius = 0.1f;
	public float maxRadius = 1f;

	public float scale = 1f;
	public float speedY = 0.02f;
	public float speedX = 0.18f;

	private bool bPrepared;
	private long spawnElapsed;

	public GameObject particlePrefab;

	protected Element[] elements;

	protected int elementCount = 0;

	protected int width;
	protected int height;
	protected int width_half;
	protected int height_half;

	public Element Alloc() {
		// Returns null when all cap slots are live. A reused slot keeps its object and is only
		// reactivated.
		if (elementCount >= elements.Length) {
			return null;
		}
		int k = elementCount++;
		if (elements [k] == null) {
			elements [k] = CreateElement ();
			elements [k].id = k;
		}
		elements [k].gameObject.SetActiveRecursively (true);

		ShowElement (elements [k].gameObject);

		return elements [k];
	}

	void Awake () {
		// The pool size is fixed here from cap and never grows.
		elements = new Element[cap];
	}

	public void ClearAll () {
		for (int i = 0; i < elements.Length; ++i) {
			if (elements[i] != null) {
				elements [i].gameObject.SetActiveRecursively(false);
			}
		}
		elementCount = 0;
	}

	public Element CreateElement () {
		GameObject particle = (GameObject) Object.Instantiate (particlePrefab);
		return particle.GetComponent<Element> ();
	}

	public void DeleteAt (int i) {
		// Swaps slot i with the last live slot and shrinks the count, fixing both ids, so order is
		// not kept.
		Element e = elements [i];
		elements [i] = elements [--elementCount];
		elements [elementCount] = e;
		elements [i].id = i;

		elements [elementCount].gameObject.SetActiveRecursively (false);
		elements [elementCount].id = elementCount;
	}

	private void ShowElement(GameObject g) {
		g.transform.parent = transform;
		g.transform.position = Vector3.zero;
		g.transform.rotation = Quaternion.identity;

		var scale = Random.value * (maxRadius - minRadius) + minRadius;
		g.transform.localScale = new Vector3 (scale, scale, scale);

		Element elem = g.GetComponent<Element> ();
		elem.angle = Random.value * 360;
		elem.deltaAngle = (Random.value - 0.5f) * 4;
	}

	// Update is called once per frame
	void Update () {
		width = GameHelper.nguiWidth;
		height = GameHelper.nguiHeight;
		width_half = width / 2;
		height_half = height / 2;
		XUpdate((int)(Time.deltaTime * 1000));
	}

	void XUpdate (int timeSpan) {
		if (!bPrepared) {
			bPrepared = true;

			// On the first frame, simulates 100 spawn intervals so the screen starts already
			// filled. The flag is set first so that the nested calls skip this block.
			for(int i=0; i<100; i++) {
				XUpdate(frequency);
			}
			
		}

		for (int i = 0; i < elementCount; i++) {
			Element e = elements[i];

			e.x += e.vx * timeSpan;
			e.y -= e.vy * timeSpan;
			
			e.angle += e.deltaAngle * Time.deltaTime * 10;

			if (e.x < -width_half - RADIUS || e.x > width_half + RADIUS
			    || e.y < -height_half - RADIUS) {
				DeleteAt(i);
				// Steps back so the element swapped into slot i is also checked.
				i--;
			}
		}

		spawnElapsed += timeSpan;

		// Accumulates time and spawns once per interval; for example, frequency 100 and 250 ms
		// give two spawns with 50 ms carried over. A full pool skips the spawn but still uses up
		// the time.
		while (spawnElapsed >= frequency) {
			spawnElapsed -= frequency;

			Element e = Alloc ();
			if (e != null) {
				e.radius = Random.value * (maxRadius - minRadius) + minRadius;
				e.vx = (Random.value - 0.5f) * 0.02f;
				e.vy = (Random.value * 0.5f + 0.5f) * 0.18f;
				e.x = (Random.value - 0.5f) * width;
				// The particle starts RADIUS units above the top edge at a random x across the
				// full width.
				e.y = height_half + RADIUS;
			}
		}
	}
}
