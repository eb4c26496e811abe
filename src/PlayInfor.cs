/*
 * Plain data holder pairing a name with a score and colour.
 */
using UnityEngine;
public class PlayInfor
{
    public string name;
    public int score;
    public Color color;
}
