/*
 * Declares no members, adding nothing beyond MonoBehaviour.
 */
using UnityEngine;

public class MazePellet : MonoBehaviour
{
}
