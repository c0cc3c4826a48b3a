/*
 * Moves the player each physics step from the horizontal and vertical input axes, and keeps a sub
 * camera and a particle object riding on it. While Jump is held it fires bullets from its first
 * child. Bullets per step grow with Directore.StageID, and each one is added to ShotCount until
 * maxShotCount stops firing. shotAverage mirrors that count as a fraction, and releasing Jump at
 * 0.6 or more refills it. Below height 0 the game is set to GameOver and the rigidbody is freed to
 * tumble, and below -50 the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Units per second; it is multiplied by Time.deltaTime, which inside FixedUpdate is the fixed
    /// step length.
    /// </summary>
    float speed = 25;
    public GameObject tama;
    GameObject particle;
    public AudioClip clip;
    public AudioClip clipEnReCharge;
    public AudioClip clipRoboLogin;
    AudioSource aud;
    /// <summary>
    /// Bullets fired since the last refill. It can overshoot maxShotCount by up to one step's
    /// bullets, because the cap is only checked before a step fires: at nine bullets per step, 999
    /// becomes 1008.
    /// </summary>
    int ShotCount = 0;
    int maxShotCount = 1000;
    /// <summary>
    /// Equals ShotCount / maxShotCount, so 600 bullets give 0.6. It is static, so every Player
    /// shares it and it can be read without a reference; Start resets it.
    /// </summary>
    public static float shotAverage = 0;
    /// <summary>
    /// Set while firing to the number of bullets the current stage fires per step (2, 3, 5, 7 or
    /// 9); otherwise it keeps its last value.
    /// </summary>
    public static int ShotLV = 0;
    GameObject subCamera;
    // Start is called before the first frame update
    void Start()
    {
        // Sound is switched off by disabling the AudioSource rather than by skipping each
        // PlayOneShot call.
        aud = GetComponent<AudioSource>();
        if(Common.IsSoundPlay)
        {
            aud.enabled = true;
        }
        else
        {
            aud.enabled = false;
        }
        //回転度数を調整
        transform.rotation = Quaternion.Euler(0.0f, Directore.playerV, 0.0f);
        //パーティクル設定
        particle = GameObject.Find("PlayerParticle");
        shotAverage = 0.0f;
        ShotCount = 0;

        // FixedUpdate moves this object every step, so an object named SubCamera has to be in the
        // scene.
        subCamera = GameObject.Find("SubCamera");

        aud.PlayOneShot(clipRoboLogin);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        float x = Input.GetAxis("Horizontal");  //横
        float z = Input.GetAxis("Vertical");    //縦

        // The camera follows 0.5 above the player at any height, so it keeps tracking during the
        // fall.
        subCamera.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.5f, this.transform.position.z);

        // Movement, firing and refill run only above ground; at exactly 0 just the audio stop
        // below runs, not the game-over branch.
        if (this.transform.position.y > 0)
        {
            //移動ベクトル設定
            Vector3 direction = new Vector3(x * speed * Time.deltaTime, 0, z * speed * Time.deltaTime);
            // While the stage is cleared, input is ignored and the player is translated by the
            // negation of its own x and z.
            if (Directore.gameStatus == Directore.GameStatus.StageClear)
            {
                transform.Translate(new Vector3(-transform.position.x, 0, -transform.position.z));
            }
            else
            {
                transform.Translate(direction);
            }

            particle.transform.position = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            // The first child is used as the gun; its spin and yaw set the bullets' heading.
            Transform gun = transform.GetChild(0);
            // & evaluates both sides; firing stops once ShotCount reaches 1000 and resumes only
            // after a refill.
            if ((Input.GetButton("Jump")) & ShotCount < maxShotCount)     //スペースキー
            {
                // Bullets spawned this step, added to ShotCount below.
                int SNo = 0;
                // Skipping while the source plays keeps the fire clip from restarting every fixed
                // step.
                if (!aud.isPlaying)
                {
                    aud.PlayOneShot(clip);
                }


                // Turning the gun 10 degrees per step while firing makes the spread sweep around;
                // r then reads the new yaw.
                gun.transform.Rotate(0, 10, 0);
                // Height above the gun; the positions below add it to the gun's own position.
                float h = 0.01f;
                float r = gun.transform.rotation.eulerAngles.y;
                // Tilt in degrees for each side bullet, positive on one side and negative on the
                // other, so the pair fans apart.
                float makidori = 3;

                // These stage blocks are not exclusive: each >= test adds its bullets to the lower
                // ones. Traced through, stages 1–2 fire 2, 3–5 fire 3, 6–9 fire 5, 10–15 fire 7
                // and 16 or more fire 9, and ShotLV ends equal to that count. StageID 0 or below
                // fires nothing.
                if (Directore.StageID == 1)
                {
                    ShotLV = 2;
                    //Y軸散弾
                    //Left
                    Vector3 LeftPos = gun.transform.position + new Vector3(1, h + 0, 0);
                    Instantiate(tama, LeftPos, Quaternion.Euler(0 + makidori, 0 + r, 0));
                    //Right
                    Vector3 RightPos = gun.transform.position + new Vector3(-1, h + 0, 0);
                    Instantiate(tama, RightPos, Quaternion.Euler(0 + makidori * -1, 0 + r, 0));
                    SNo = SNo + 2;
                }
                if (Directore.StageID == 2)
                {
                    ShotLV = 2;
                    //Y軸散弾
                    //Left
                    Vector3 LeftPos = gun.transform.position + new Vector3(1, h + 0, 0);
                    Instantiate(tama, LeftPos, Quaternion.Euler(0 + makidori, 0 + r, 0));
                    //Right
                    Vector3 RightPos = gun.transform.position + new Vector3(-1, h + 0, 0);
                    Instantiate(tama, RightPos, Quaternion.Euler(0 + makidori * -1, 0 + r, 0));
                    SNo = SNo + 2;
                }
                if (Directore.StageID >= 3)
                {
                    ShotLV = 3;
                    //眼前
                    Vector3 centerPos = gun.transform.position + new Vector3(0, h + 0, 0);
                    // The centre bullet has no yaw, so unlike the side bullets it does not follow
                    // the gun's spin.
                    Instantiate(tama, centerPos, Quaternion.Euler(0, 0, 0));



                    //Y軸散弾
                    //Left
                    Vector3 LeftPos = gun.transform.position + new Vector3(1, h + 0, 0);
                    Instantiate(tama, LeftPos, Quaternion.Euler(0 + makidori, 0 + r, 0));
                    //Right
                    Vector3 RightPos = gun.transform.position + new Vector3(-1, h + 0, 0);
                    Instantiate(tama, RightPos, Quaternion.Euler(0 + makidori * -1, 0 + r, 0));
                    SNo = SNo + 3;
                }
                if (Directore.StageID >= 6)
                {
                    ShotLV = 5;
                    //Z軸散弾
                    //Front
                    Vector3 FrontPos = gun.transform.position + new Vector3(0, h + 0, 1);
                    Instantiate(tama, FrontPos, Quaternion.Euler(0, 0 + r, 0 + makidori));
                    //Rear
                    Vector3 RearPos = gun.transform.position + new Vector3(0, h + 0, -1);
                    Instantiate(tama, RearPos, Quaternion.Euler(0, 0 + r, 0 + -makidori));
                    SNo = SNo + 2;
                }
                if (Directore.StageID >= 10)
                {
                    //XZ軸散弾
                    //Left
                    ShotLV = 7;
                    // Offsets are along world axes, not the gun's, so this pair sits at opposite
                    // diagonal corners while its heading still comes from r.
                    Vector3 LeftPos = gun.transform.position + new Vector3(1, h + 0, 1);
                    Instantiate(tama, LeftPos, Quaternion.Euler(0, 0 + r, 0 + +makidori));
                    //Right
                    Vector3 RightPos = gun.transform.position + new Vector3(-1, h + 0, -1);
                    Instantiate(tama, RightPos, Quaternion.Euler(0, 0 + r, 0 + -makidori));
                    SNo = SNo + 2;
                }
                // Adds the other diagonal pair, bringing the step total to nine.
                if (Directore.StageID >= 16)
                {
                    ShotLV = 9;
                    //XZ軸散弾(反時計)
                    //Left
                    Vector3 LeftPos = gun.transform.position + new Vector3(1, h + 0, -1);
                    Instantiate(tama, LeftPos, Quaternion.Euler(0, 0 + r, 0 + +makidori));
                    //Right
                    Vector3 RightPos = gun.transform.position + new Vector3(-1, h + 0, 1);
                    Instantiate(tama, RightPos, Quaternion.Euler(0, 0 + r, 0 + -makidori));
                    SNo = SNo + 2;

                }

                ShotCount = ShotCount + SNo;
                // The cast comes before the division; integer division would give 0 until the cap.
                shotAverage = (float)ShotCount / maxShotCount;

                // The particle runs while firing; Play is called only when it is stopped, so it is
                // not restarted every step.
                ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
                if (!particleSystem.isPlaying)
                {
                    particleSystem.Play();
                }

            }

            // The refill is all or nothing. Releasing Jump below 0.6 (600 bullets) keeps the used
            // count, while at or above 0.6 ShotCount returns to 0 at once, which also stops this
            // branch from repeating.
            if ((!Input.GetButton("Jump")) & shotAverage >= 0.6f)
            {
                aud.PlayOneShot(clipEnReCharge);
                ShotCount = 0;
                shotAverage = 0;
            }
        }
        else
        {
            // At or below ground level, every sound on this source is cut.
            aud.Stop();
        }

        if (this.transform.position.y < 0)
        {
            Directore.gameStatus = Directore.GameStatus.GameOver;
            // Releasing all constraints lets physics move and rotate the body freely while it
            // falls.
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

            //xとzに異なる値を代入しているのはそれぞれぶれるブレる方向が違った方がカメラからみて
            //より倒れて行ってるように見えるからです
            gameObject.transform.Rotate(x * 10, 0f, z * 10);
        }

        if (this.transform.position.y < -50)
        {
            Destroy(this.gameObject);
        }
    }


    /// <summary>
    /// Lowers shotAverage by 0.001 for each whole hundredth it holds: at 0.5, ENum is 50 and the
    /// value drops by 0.05 to 0.45. The loop ends before the single yield, so the whole drop
    /// happens on the first step, and ShotCount is left unchanged.
    /// </summary>
    IEnumerator EnChage()
    {
        int ENum = (int)(shotAverage * 100);
        for (int i = 0; i < ENum; i++)
        {
            shotAverage = shotAverage - 0.001f;
        }
        yield return null;
    }
}
