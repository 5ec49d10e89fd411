/*
 * Serializable container whose text array starts with three empty slots.
 */
using UnityEngine;

[System.Serializable]
public class Dataholder
{
    public string[] text = new string[3];
}
