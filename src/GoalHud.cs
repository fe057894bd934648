/*
 * Animates a goal marker through one timed phase: a 3 second fade-in when taken, or, after a wait,
 * a 1 second move and rescale to a target, shown as taken or not taken. The entry points only set
 * shared state (start time, phase length, mode flags, endpoints). Update turns the elapsed
 * fraction into color, position, scale and staged particles, and at the end snaps the marker to
 * its target.
 */
using UnityEngine;
using System.Collections;

public class GoalHud : MonoBehaviour {
	public GameObject ps;
	public GameObject ps2;
	public GameObject ps3;
	private float timeStart;
	private bool finished = false;
	private bool start = false;
	private float delay = 0f;
	private float maxBlend = 1f;
	private SoundType soundType;
	private bool revert = false;
	private bool took = false;
	private bool forGoodJob = false;
	private int number;
	private Vector3 scaleFrom;
	private Vector3 scaleTo;
	private Vector3 goalFrom;
	private Vector3 goalTo;
	public float DELAY = 10f;
	Color colorNotTook = new Color (0.5f, 0.5f, 0.5f, 1f);
	// Use this for initialization
	void Start () {
		// Starts fully transparent so the marker stays invisible until a phase fades it in.
		GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (start) {
			if (!finished) {
				if (Timer.getTime()-timeStart>delay) {
					finished = true;
					start = false;
					if (forGoodJob) {
						transform.position = goalTo;
						transform.localScale = scaleTo;
						SoundManager.instance.playSound(soundType, false);
					}
					if (revert) {
						if (!took) {
							// A marker that was not taken settles at 15% of maxBlend opacity, a
							// faint white in place of the ramped gray.
							GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, 0.15f * maxBlend);
						}
					}
				} else {
					// Fraction of the phase elapsed, from 0 toward 1; for taken with its 3 s
					// phase, 1.5 s in gives 0.5.
					float alpha = (Timer.getTime()-timeStart)/delay;
					if (revert) {
						if (took) {
							// Particles are staged by progress: ps2 at once, ps after 20% and ps3
							// after 80%, for the taken variant only.
							if (alpha > 0) {
								ps2.SetActive(true);
								ps2.GetComponent<ParticleSystem>().Play();
							}
							if (alpha > 0.2f) {
								ps.SetActive(true);
								ps.GetComponent<ParticleSystem>().Play();
							}
							if (alpha > 0.8f) {
								ps3.SetActive(true);
								ps3.GetComponent<ParticleSystem>().Play();
							}
						}
						// The move uses only the last 80% of the phase. Example: alpha 0.6 gives
						// moveProgress 0.5, halfway between goalFrom and goalTo.
						float moveProgress = (alpha-0.2f)/0.8f;
						if (alpha > 0.2f) {
							transform.position = Vector3.Lerp(goalFrom, goalTo, moveProgress);
							transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, moveProgress);
						}
						if (!took) {
							// Alpha ramps with progress, so the opaque gray set by the coroutine
							// first drops to transparent and then fades back in.
							GetComponent<Renderer>().material.color = new Color (0.5f, 0.5f, 0.5f, 1f * maxBlend * alpha);
						}
					} else {
						if (alpha > 0.2f) {
							ps2.SetActive(true);
							ps2.GetComponent<ParticleSystem>().Play();
						}
						GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, maxBlend * alpha);
					}
				}
			}
		}
	}

	public void taken(SoundType soundType) {
		start = true;
		finished = false;
		delay = 3f;
		timeStart = Timer.getTime();
		this.soundType = soundType;
		forGoodJob = false;
        ps.SetActive(true);
        ps.GetComponent<ParticleSystem>().Play();
        revert = false;
	}

	public void takenRevertAndGoTONotTook(SoundType soundType, Vector3 goalTo, Vector3 scaleTo, int number, float delayCR) {
        // Each call starts its own coroutine, and nothing here stops an earlier one, so whichever
        // finishes its wait last sets the state.
        StartCoroutine(takenRevertAndGoTONotTook2(soundType, goalTo, scaleTo, number, delayCR));
	}

    public IEnumerator takenRevertAndGoTONotTook2(SoundType soundType, Vector3 goalTo, Vector3 scaleTo, int number, float delayCR) {
		yield return new WaitForSeconds(delayCR);
		this.number = number;
		start = true;
		finished = false;
		delay = 1f;
		timeStart = Timer.getTime();
		this.soundType = soundType;
		forGoodJob = true;
		
		revert = true;

		this.goalTo = goalTo;
		// The move starts from wherever the marker is when the wait ends, not where it was when
		// the call was made.
		goalFrom = transform.position;

		scaleFrom = transform.localScale;
		this.scaleTo = scaleTo;
		GetComponent<Renderer>().material.color = colorNotTook;
		took = false;
	}

    public void takenRevertAndGoTO(SoundType soundType, Vector3 goalTo, Vector3 scaleTo, int number, float delayCR) {
        StartCoroutine(takenRevertAndGoTO2(soundType, goalTo, scaleTo, number, delayCR));
	}

    public IEnumerator takenRevertAndGoTO2(SoundType soundType, Vector3 goalTo, Vector3 scaleTo, int number, float delayCR) {
		yield return new WaitForSeconds(delayCR);
		this.number = number;
		start = true;
		finished = false;
		delay = 1f;
		timeStart = Timer.getTime();
		this.soundType = soundType;
		forGoodJob = true;

		revert = true;

		this.goalTo = goalTo;
		goalFrom = transform.position;
		
		scaleFrom = transform.localScale;
		this.scaleTo = scaleTo;
		GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, maxBlend);
		took = true;
	}
}
