/*
 * Pairs a string payload, empty by default, with an index.
 */
using UnityEngine;

public class PayData
{
    public string data = "";
    public int index;
}
