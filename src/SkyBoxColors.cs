/*
 * Animates the tint of every listed material: two values bounce between 0.8 and 1 at their own
 * speeds and become the blue and green channels of the _Color property, while red and alpha stay
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyBoxColors : MonoBehaviour {

    public List<Material> materials;
    float speed;

    public float pingPong1Speed = 0.1f;
    float pingPong1Min = 0.8f;
    float pingPong1Max = 1;
    int pingPong1Direction = 1;
    float pingPong1Actual = 0.9f;

    public float pingPong2Speed = 0.3f;
    float pingPong2Min = 0.8f;
    float pingPong2Max = 1;
    int pingPong2Direction = 1;
    float pingPong2Actual = 0.9f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        float deltaTime = Time.deltaTime;

        pingPong1Actual += deltaTime * pingPong1Speed * pingPong1Direction;

        // On passing a bound the value is clamped to it and its direction flipped; e.g. 0.99 with
        // speed 0.1 over a 0.2 s frame would reach 1.01, so it is set to 1 and starts going down.
        if (pingPong1Actual > pingPong1Max)
        {
            pingPong1Actual = pingPong1Max;
            pingPong1Direction *= -1;
        }

        if (pingPong1Actual < pingPong1Min)
        {
            pingPong1Actual = pingPong1Min;
            pingPong1Direction *= -1;
        }

        pingPong2Actual += deltaTime * pingPong2Speed * pingPong2Direction;

        if (pingPong2Actual > pingPong2Max)
        {
            pingPong2Actual = pingPong2Max;
            pingPong2Direction *= -1;
        }

        if (pingPong2Actual < pingPong2Min)
        {
            pingPong2Actual = pingPong2Min;
            pingPong2Direction *= -1;
        }

        //affect to all materials
        foreach (Material mat in materials)
        {
            mat.SetColor("_Color", new Color(1,pingPong2Actual,pingPong1Actual,1));
        }


    }

}
