/*
 * An empty MonoBehaviour that defines no fields, methods or behavior.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
}
