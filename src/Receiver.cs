/*
 * Stores one public integer, myNumber, that can be set per instance.
 */
using UnityEngine;

public class Receiver : MonoBehaviour
{
    public int myNumber;
}
