using UnityEngine;

/// <summary>
/// Bullet. It flies along its own up axis, so the rotation given by Player sets its direction.
/// </summary>
public class Tama : MonoBehaviour
{
    float speed = 130;
    int count;

    public AudioClip clip;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(0, speed * Time.deltaTime, 0);

        // Bullets are removed once they pass 100 on any of the positive axes.
        if (transform.position.y > 100 | transform.position.x > 100 | transform.position.z > 100)
        {
            Destroy(this.gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        count++;

        if (collision.gameObject.tag == "Cube" && Directore.gameStatus == Directore.GameStatus.paly)
        {
            Cube cube = collision.gameObject.GetComponent<Cube>();
            if (Common.IsSoundPlay)
            {

                AudioSource aud = collision.gameObject.GetComponent<AudioSource>();
                aud.volume = 0.5f;
                aud.PlayOneShot(clip);

            }
            collision.gameObject.GetComponent<ParticleSystem>().Play();

            Directore.Score = Directore.Score + 1;

            // The 0.3 s delay leaves time for the hit sound and particles on the cube to play.
            // Untagged at once, so other bullets in that time do not score the same cube again.
            collision.gameObject.tag = "Untagged";
            Destroy(collision.gameObject, 0.3f);

            Destroy(this.gameObject);
        }
    }
}
