/*
 * Makes the stage floor breathe. From stage 3 on, its X and/or Z scale grows or shrinks at 5 units
 * per second each frame, reversing at MinSize and MaxSize; stages 1 and 2 and any other StageID
 * leave it still. Which axes move depends on the stage pair, and later pairs lower MinSize so the
 * floor can get smaller. Directore reads this scale to size its position bars.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
    private float MaxSize = 45f;
    private float MinSize = 20f;

    /// <summary>
    /// Growth rate per axis in units per second. Both start at 0, so an axis stays still until its
    /// scale first reaches MinSize or MaxSize.
    /// </summary>
    private float addX;
    private float addZ;

    // Start is called before the first frame update
    void Start()
    {
        Vector3 size = transform.localScale;
        transform.localScale = new Vector3(size.x += 0.1f, size.y, size.z);
    }

    // Update is called once per frame
    void Update()
    {
        // MinSize is set each frame before resizing; for example, stages 19 and 20 let the floor
        // shrink to 10.
        switch (Directore.StageID)
        {
            case 3:
            case 4:
                TranslateFlor_1();
                break;


            case 5:
            case 6:

                TranslateFlor_2();

                break;

            case 7:
            case 8:
                TranslateFlor_3();
                break;

            case 9:
            case 10:
                TranslateFlor_4();
                break;

            case 11:
            case 12:

                MinSize = 15f;

                TranslateFlor_3();
                break;

            case 13:
            case 14:
                MinSize = 14f;

                TranslateFlor_2();
                break;

            case 15:
            case 16:

                MinSize = 13f;

                TranslateFlor_1();
                break;

            case 17:
            case 18:

                MinSize = 12f;

                TranslateFlor_3();
                break;

            case 19:
            case 20:

                MinSize = 10f;

                TranslateFlor_4();
                break;

            default:
                break;
        }
    }

    void TranslateFlor_0()
    {
        Vector3 size = transform.localScale;

        if (size.x >= MaxSize)
        {
            addX = -5f;
        }

        if (size.x <= MinSize)
        {
            addX = 5f;
        }     

        transform.localScale += new Vector3(addX * Time.deltaTime, 0, addZ * Time.deltaTime);

    }

    /// <summary>
    /// At 5 units per second, a full sweep from 20 to 45 takes 5 seconds.
    /// </summary>
    void TranslateFlor_1()
    {
        Vector3 size = transform.localScale;

        if (size.x >= MaxSize)
        {
            addX = -5f;
        }

        if (size.x <= MinSize)
        {
            addX = 5f;
        }

        transform.localScale += new Vector3(addX * Time.deltaTime, 0, addZ * Time.deltaTime);
    }

    void TranslateFlor_2()
    {
        Vector3 size = transform.localScale;

        if (size.z >= MaxSize)
        {
            addZ = -5f;
        }

        if (size.z <= MinSize)
        {
            addZ = 5f;
        }

        transform.localScale += new Vector3(addX * Time.deltaTime, 0, addZ * Time.deltaTime);
    }

    void TranslateFlor_3()
    {
        Vector3 size = transform.localScale;

        if (size.x >= MaxSize)
        {
            addX = -5f;
        }

        if (size.x <= MinSize)
        {
            addX = 5f;
        }

        if (size.z >= MaxSize)
        {
            addZ = -5f;
        }

        if (size.z <= MinSize)
        {
            addZ = 5f;
        }

        transform.localScale += new Vector3(addX * Time.deltaTime, 0, addZ * Time.deltaTime);
    }

    /// <summary>
    /// Here, reaching MinSize on either axis makes both axes grow together. Shrinking starts per
    /// axis, and only once that axis's scale is strictly above MaxSize.
    /// </summary>
    void TranslateFlor_4()
    {
        Vector3 size = transform.localScale;

        if (size.x > MaxSize)
        {
            addX = -5f;
        }
        
        if (size.x <= MinSize)
        {
            addX = 5f;
            addZ = 5f;
        }

        if (size.z > MaxSize)
        {
            addZ = -5f;
        }

        if (size.z <= MinSize)
        {
            addZ = 5f;
            addX = 5f;
        }


        
        transform.localScale += new Vector3(addX * Time.deltaTime, 0, addZ * Time.deltaTime);
    }


}
