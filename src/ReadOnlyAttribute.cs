/*
 * An empty PropertyAttribute that serves as a tag on serialized fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {
}
