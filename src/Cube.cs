/*
 * Drives one falling cube. While Directore.gameStatus is play, the cube slides back and forth
 * inside a square of half-width width, along X on even stages and along Z on odd ones. Each time
 * it crosses an edge it is clamped back onto that edge, lifted one unit and sent the other way.
 * Once its height reaches maxUpper it is handed to the Rigidbody to fall, and the score drops by
 * 10. The cube destroys itself once it is far out or below the floor, and Directore counts a fall
 * below -20 as a lost cube.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    private float speed = 12f;

    /// <summary>
    /// Half-width of the square the cube travels in. Start may replace it with one of the widthN
    /// values: for example, rand 2 gives 15, so x and z stay within ±15.
    /// </summary>
    private float width = 20f;
    private float width1 = 10f;
    private float width2 = 15f;
    private float width3 = 20f;
    private float width4 = 25f;
    private float width5 = 30f;

    private float randx;
    private float randy;
    private float randz;

    public bool isDeath;
    private Player player;

    /// <summary>
    /// Height at which the cube stops bouncing and starts to fall.
    /// </summary>
    float maxUpper = 40;

    // Start is called before the first frame update
    void Start()
    {
        randx = Random.Range(0, 0);
        randy = Random.Range(0, 0.01f);
        randz = Random.Range(0, 0);

        int rand;
        rand = Random.Range(0, 5);

        switch (rand)
        {
            case 0:
                break;
            case 1:
                width = width1;
                break;
            case 2:
                width = width2;
                break;
            case 3:
                width = width3;
                break;
            case 4:
                width = width4;
                break;
            case 5:
                width = width5;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Directore.gameStatus == Directore.GameStatus.paly)
        {
            float upper = transform.position.y;

            if (!isDeath)
            {
                // Crossing +width puts the cube back on that edge, lifts it one unit unless it is
                // already at maxUpper, and reverses its travel. The three checks below do the same
                // for the other edges.
                if (transform.position.x > width)
                {
                    if(upper < maxUpper)
                    {
                        upper +=  1;
                    }

                    transform.position = new Vector3(width, upper, transform.position.z);
                    speed *= -1;
                }

                if (!isDeath)
                {
                    if (transform.position.x < -width)
                    {
                        if (upper < maxUpper)
                        {
                            upper += 1;
                        }

                        transform.position = new Vector3(-width, upper, transform.position.z);
                        speed *= -1;
                    }
                }

                if (!isDeath)
                {
                    if (transform.position.z > width)
                    {
                        if (upper < maxUpper)
                        {
                            upper += 1;
                        }

                        transform.position = new Vector3(transform.position.x, upper, width);
                        speed *= -1;
                    }
                }

                if (!isDeath)
                {
                    if (transform.position.z < -width)
                    {
                        if (upper < maxUpper)
                        {
                            upper += 1;
                        }

                        transform.position = new Vector3(transform.position.x, upper, -width);
                        speed *= -1;
                    }
                }

                // Reaching maxUpper turns on gravity and frees all constraints. isDeath then stops
                // every bounce check, so the 10-point loss happens only once per cube.
                if (!isDeath && upper >= maxUpper)
                {
                    var rb = this.gameObject.GetComponent<Rigidbody>();

                    rb.useGravity = true;
                    rb.constraints = RigidbodyConstraints.None;
                    isDeath = true;

                    Directore.Score = Directore.Score + (-10);
                }
                else if (!isDeath)
                {
                    // Rotate spins the cube about the same axis it travels along, so the local
                    // axis that Translate moves on does not turn.
                    if (Directore.StageID % 2 == 0)
                    {
                        transform.Translate(speed * Time.deltaTime, 0.0002f, 0.0002f);
                        transform.Rotate(1f, 0, 0);
                    }
                    else
                    {
                        transform.Translate(0.0002f, 0.0002f, speed * Time.deltaTime);
                        transform.Rotate(0, 0, 1f);
                    }

                }
            }
        }

        // After game over every cube drifts. Its rotation is pinned each frame, so Translate keeps
        // a fixed heading, and randy adds up to 0.01 to its height each frame.
        if (Directore.gameStatus == Directore.GameStatus.GameOver)
        {
            transform.Translate(speed * Time.deltaTime, 0.0002f, 0.0002f);
            transform.Rotate(1f, 0, 0);
            transform.rotation = Quaternion.Euler(0f, -45f, 10f);
            transform.position += new Vector3(randx, randy, randz);
        }

        if (transform.position.x > 500 | transform.position.z>500)
        {
            Destroy(this.gameObject);
        }

        // Only a fall below -20 counts as lost. A cube destroyed past 500 is not counted here.
        if (transform.position.y < -20)
        {
            Directore.CubeLostCount++;
            Destroy(this.gameObject);
        }
    }
}
