/*
 * Once the game has started, spawns a wandering figure from the littleMan prefab about once per
 * second. Each figure appears at a random entry of bornPoss and links back to this spawner.
 * Spawning stops after 50 figures, and a point within 30 units of play is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class LittleManBorn : MonoBehaviour
{
    [Header("小人出生")]
    public Transform[] bornPoss;
    public GameObject littleMan;
    public GameObject littleMan001;

    public List<GameObject> walkLittleMans;


    public Transform play;

    float bornTimeInterval;
    int bornNum;

    public GameControl gameControl;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        bornTimeInterval += Time.deltaTime;
        // A skipped attempt still resets the timer without counting, so spawns can come less often
        // than once per second.
        if(bornTimeInterval >1 && bornNum < 50&&gameControl.gameIsStar)
        {
            LittleManBornMethod();
            bornTimeInterval = 0;
        }
    }

    void LittleManBornMethod()
    {
        int ins = Random.Range(0, bornPoss.Length);
        Vector3 bornPos = bornPoss[ins].position;
        if(Vector3.Distance(play.position,bornPos) > 30)
        {
            LittleManIns(bornPos);
        }
    }

    public void LittleManIns(Vector3 bornpos)
    {
        GameObject littleMan_Ins = Instantiate(littleMan, bornpos, Quaternion.identity);
        littleMan_Ins.SetActive(true);
        littleMan_Ins.GetComponent<LittleMan>().littleManBorn = gameObject;
        walkLittleMans.Add(littleMan_Ins);
        // Counts only figures actually created, so the cap of 50 ignores skipped attempts.
        bornNum++;
    }
}
