using UnityEngine;

public class Scores : MonoBehaviour
{
    public int score;
    public int maxscore;
    public Color thisColor;


    // Start is called before the first frame update
    void Start()
    {
        // Both scores reset when the object starts.
        score = 0;
        maxscore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
