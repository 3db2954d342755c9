/*
 * Holds a platform number, an update URL and a size.
 */
using UnityEngine;

public class platforAndPath
{
     public int platform;
public string updateurl;
 public float size;
}
