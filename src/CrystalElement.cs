/*
 * Exposes the serialized _elementSylableCount, default 1, as a read-only property.
 */
using UnityEngine;

public class CrystalElement : MonoBehaviour
{
    [SerializeField] private int _elementSylableCount = 1;
    public int elementSylableCount => _elementSylableCount;
}
