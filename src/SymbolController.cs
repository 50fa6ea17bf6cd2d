/*
 * Forces its object's rotation back to identity every frame, keeping it unrotated.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Common;

public class SymbolController : MonoBehaviour
{
    void Update()
    {
        if (transform.rotation != Quaternion.identity)
            transform.rotation = Quaternion.identity;
    }
}
