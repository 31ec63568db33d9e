/*
 * An empty PropertyAttribute marker with no data or behavior of its own.
 */
using UnityEngine;

public class CompactAttribute : PropertyAttribute
{
}
