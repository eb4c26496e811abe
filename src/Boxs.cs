/*
 * When the player hits this box, it picks a spawn count from the box's layer and starts a
 * coroutine that creates that many LittleMan copies. It also shows a floating "+N" label and sinks
 * the box out of reach. The coroutine then deactivates the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boxs : MonoBehaviour
{
    public GameObject littleMan;

    public GameObject addMan;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Layer 21 gives 30 and layer 22 gives 50. Any other layer gives 0, so nothing spawns
            // but the label still shows +0.
            int num2 = 0;
            if (gameObject.layer == 21)
            {
                num2 = 30;
            }
            else if (gameObject.layer == 22)
            {
                num2 = 50;
            }

            StartCoroutine(littleManIns(num2, transform.position, transform.rotation));
            GameObject touch = Instantiate(addMan, transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);

            touch.transform.Find("bg").Find("score").GetComponent<Text>().text ="+"+num2;
            Destroy(touch,1f);
            transform.position += new Vector3(0,-300,0);
        }
    }

    IEnumerator littleManIns(int num,Vector3 vector,Quaternion quaternion)
    {
        while (num > 0)
        {
            num--;
            yield return new WaitForSeconds(0.05f);
            GameObject o = Instantiate(littleMan, vector, quaternion);
            o.SetActive(true);
            o.GetComponent<LittleMan>().littleManBorn = gameObject;
        }
        gameObject.SetActive(false);
    }
}
