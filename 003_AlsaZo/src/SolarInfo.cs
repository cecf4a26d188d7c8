/*
 * Attaches an inspector-set Info string to a game object.
 */
using UnityEngine;

public class SolarInfo : MonoBehaviour
{
    public string Info;
}
