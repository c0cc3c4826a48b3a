using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws a translucent green primitive over each sphere, box or capsule collider enabled at Awake on
/// this object or its children, and keeps it matched to the collider every frame.
/// </summary>
public class ColliderVisualizer : MonoBehaviour
{
    Dictionary<Collider, GameObject> dict = new Dictionary<Collider, GameObject>();

    GameObject CreatePrimitive(PrimitiveType type)
    {
        GameObject obj = GameObject.CreatePrimitive(type);

        // The visual copy must not collide itself, or it would push against the very collider it
        // shows.
        Destroy(obj.GetComponent<Collider>());

        return obj;
    }

    void UpdatePrimitive(GameObject primitive, SphereCollider collider)
    {
        primitive.transform.localPosition = collider.center;
        // A sphere primitive has diameter 1, so scale is twice the radius: radius 0.5 gives scale
        // 1.
        primitive.transform.localScale = Vector3.one * collider.radius * 2;
    }

    void UpdatePrimitive(GameObject primitive, BoxCollider collider)
    {
        primitive.transform.localPosition = collider.center;
        primitive.transform.localScale = collider.size;
    }

    void UpdatePrimitive(GameObject primitive, CapsuleCollider capsuleCollider)
    {
        primitive.transform.localPosition = capsuleCollider.center;

        // 0 : X

        if (capsuleCollider.direction == 0)
        {
            // A capsule primitive is built along Y; a quarter turn about Z lays its length along X.
            primitive.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }

        // 1 : Y

        // 2 : Z

        if (capsuleCollider.direction == 2)
        {
            // A quarter turn about X lays the Y-built capsule's length along Z.
            primitive.transform.localRotation = Quaternion.Euler(90,0,0);
        }

        float radius = capsuleCollider.radius;
        float x = radius * 2;
        // The capsule primitive is two units tall at scale 1, so height is halved: height 4 gives
        // Y scale 2.
        float y = capsuleCollider.height * 0.5f;
        float z = radius * 2;

        primitive.transform.localScale = new Vector3(x, y, z);
    }

    void Awake()
    {
        var colliders = GetComponentsInChildren<Collider>();
        foreach (var col in colliders)
        {
            if (col.enabled == true)
            {
                GameObject temp;

                if (col is SphereCollider)
                {
                    temp = CreatePrimitive(PrimitiveType.Sphere);
                    // Parenting without keeping world position lets the collider's local center
                    // and size be copied straight in.
                    temp.transform.SetParent(col.transform, false);
                    UpdatePrimitive(temp, col as SphereCollider);
                }
                else if (col is BoxCollider)
                {
                    temp = CreatePrimitive(PrimitiveType.Cube);
                    temp.transform.SetParent(col.transform, false);
                    UpdatePrimitive(temp, col as BoxCollider);
                }
                else if (col is CapsuleCollider)
                {
                    temp = CreatePrimitive(PrimitiveType.Capsule);
                    temp.transform.SetParent(col.transform, false);
                    UpdatePrimitive(temp, col as CapsuleCollider);
                }
                else
                {
                    // No primitive shows any other collider, such as a mesh collider.
                    continue;
                }

                temp.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
                temp.GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.8f, 0.3f, 0.3f);
                // Add throws if the same collider is seen twice, but GetComponentsInChildren
                // returns each only once.
                dict.Add(col, temp);
            }
        }
    }

    void Update()
    {
        // Only colliders enabled at Awake are tracked; ones enabled later never get a primitive.
        foreach (var pair in dict)
        {
            var col = pair.Key;
            var go = pair.Value;

            if (col is SphereCollider)
            {
                UpdatePrimitive(go, col as SphereCollider);
            }
            else if (col is BoxCollider)
            {
                UpdatePrimitive(go, col as BoxCollider);
            }
            else
            {
                UpdatePrimitive(go, col as CapsuleCollider);
            }
        }
    }
}
