using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadController : MonoBehaviour
{
    float _time;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        _time += Time.deltaTime;
        // After one second loads build index 1.
        if(_time > 1)
        {
            SceneManager.LoadScene(1);
        }
    }
}
