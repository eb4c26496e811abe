/// <summary>
/// Plain data pair of a Transform and a float distance.
/// </summary>
public class EnemyDistance
{
    public UnityEngine.Transform transform;
    public float distance;
}
