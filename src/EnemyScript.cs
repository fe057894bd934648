using UnityEngine;

public class EnemyScript : MonoBehaviour {

    public int XStart;
    public int YStart;    
    public int XEnd;
    public int YEnd;
    /// <summary>
    /// One of 'v', '^', '&lt;', '&gt;'; any other char leaves the enemy standing still.
    /// </summary>
    public char direction = '>';
    public float SPEED = 3;
    /// <summary>
    /// Starts as if at the start point, so the first reversal happens at the end point.
    /// </summary>
    private bool lastEqualStart = true;

	// Use this for initialization
	void Start () {
        //Pos
        this.transform.localPosition = new Vector3(XStart,YStart,0);
	}

    //dit si est au debut du path
    bool nearStart()
    {

        // Reached within 0.05 of the start or past it, measured from the end, so a frame that steps
        // over the start still turns; nearEnd measures the same way from the start.
        if (Mathf.Abs(this.transform.localPosition.x - XEnd) > Mathf.Abs(XStart - XEnd) - 0.05f)
        {
            if (Mathf.Abs(this.transform.localPosition.y - YEnd) > Mathf.Abs(YStart - YEnd) - 0.05f)
            {
                // Side effect: records which end was reached last, so the next turn waits for the
                // other end.
                lastEqualStart = true;

                return true;
            }
        }

        return false;
    }

    //dit si est a la fin du path
    bool nearEnd()
    {

        if (Mathf.Abs(this.transform.localPosition.x - XStart) > Mathf.Abs(XEnd - XStart) - 0.05f)
        {
            if (Mathf.Abs(this.transform.localPosition.y - YStart) > Mathf.Abs(YEnd - YStart) - 0.05f)
            {
                lastEqualStart = false;

                return true;
            }
        }

        return false;
    }

    //announce the switch for the return path
    void detectReturnPos()
    {
        //if go up
        if (lastEqualStart == false)
        {
            // Only checked after the end was reached, so sitting at the start on the first frame
            // does not flip direction.
            if (nearStart() == true)
            {
                switch (direction)
                {
                    case 'v':
                        direction = '^';
                        break;
                    case '^':
                        direction = 'v';
                        break;
                    case '<':
                        direction = '>';
                        break;
                    case '>':
                        direction = '<';
                        break;
                }

                return;
            }
        }

        //if go up
        if (lastEqualStart == true)
        {
            if (nearEnd() == true)
            {
                switch (direction)
                {
                    case 'v':
                        direction = '^';
                        break;
                    case '^':
                        direction = 'v';
                        break;
                    case '<':
                        direction = '>';
                        break;
                    case '>':
                        direction = '<';
                        break;
                }

            }
        }

    }

	// Update is called once per frame
	void Update () {

        //test position
        detectReturnPos();


        //move
        float deltaTime = Time.deltaTime;
        // Moves after the turn check, in local space and by Time.deltaTime rather than Timer;
        // start and end must lie on one straight x or y line.
        switch(direction)
        {
            case 'v':
                this.transform.localPosition += new Vector3(0,-SPEED * deltaTime,0);
                break;
            case '^':
                this.transform.localPosition += new Vector3(0, SPEED * deltaTime , 0);
                break;
            case '<':
                this.transform.localPosition += new Vector3(-SPEED * deltaTime, 0 , 0);
                break;
            case '>':
                this.transform.localPosition += new Vector3(SPEED * deltaTime, 0 , 0);
                break;

        }

        //detect kill ball
        if (Mapp.instance.ball != null)
        {
            // Kill radius: squared distance 0.3, about 0.55 units, in world space.
            if ((this.transform.position - Mapp.instance.ball.transform.position).sqrMagnitude < 0.3f)
            {
                // restart() itself gives the ball back to its pool and places a new one at the start.

                GameManager.instance.restart();
            }
        }
       
    }
}
