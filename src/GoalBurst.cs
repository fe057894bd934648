using UnityEngine;
using System.Collections;

public class GoalBurst : MonoBehaviour {
    Vector3 to, from;
    float duration, timeStart;
    /// <summary>
    /// Starts true so nothing falls before moveTo has run.
    /// </summary>
    bool taken = true;

    float vx = 20;
    float vy = 20;
    float vz = 20;
   

	// Use this for initialization
	void Start () {
        //init valocity
        vx = vx * Random.value * (Random.value>0.5f?1:-1);
        // x and y get a random sign and size up to 20; vz stays in 0 to 20.
        vy = vy * Random.value * (Random.value > 0.5f ? 1 : -1);
        vz = vz * Random.value;
	}
	
    public void moveTo(Vector3 from,Vector3 to,float duration,float delay,bool taken)
    {
        // Update waits for the delay, where the goal is, until moveTo2 has set the move.
        enabled = false;
        StartCoroutine(moveTo2(from,to,duration,delay,taken));
    }

    public IEnumerator moveTo2(Vector3 from, Vector3 to, float duration, float delay,bool taken)
    {
        // WaitForSeconds follows Time.timeScale, not Timer, so a Timer pause does not hold the
        // delay.
        yield return new WaitForSeconds(delay);

        this.from = from;
        this.to = to;
        this.duration = duration;
        this.timeStart = Timer.getTime();
        this.taken = taken;
        enabled = true;

        // Jumps to the target first; Update then eases from from to to.
        this.transform.position = to;
    }

	// Update is called once per frame
	void Update () {
        float x, y, z;
        x = Interpolate.EaseInOutQuad(from.x, (to.x-from.x), Timer.getTime() - timeStart, duration);
        y = Interpolate.EaseInOutQuad(from.y, (to.y - from.y), Timer.getTime() - timeStart, duration);
        z = Interpolate.EaseInOutQuad(from.z, (to.z - from.z), Timer.getTime() - timeStart, duration);



        //test  if  not faster than its delay more
        if (Timer.getTime() - timeStart < duration)
        {
            transform.position = new Vector3(x, y, z);
        }
        else
        {
            // A taken goal stays at its place; an untaken one is left to its fall.
            if(taken)
                transform.position = new Vector3(to.x, to.y, to.z);

            // After the move ends, an untaken goal calls init on GoalNotTakenFall every frame, not
            // once.
            if(taken == false)
            {
                GetComponent<GoalNotTakenFall>().init();
            }
        }
    }


}
