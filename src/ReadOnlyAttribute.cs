/*
 * Marker attribute for serialized fields, such as ClickablePageArea's metadata field.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
