/*
 * Each frame this casts a ray from its object to Target and fades every "build"-tagged renderer it
 * crosses to 0.6 alpha with alphyShader. Each faded renderer is marked with layer 11 and
 * remembered in a list. When the ray meets at most one collider, every remembered renderer goes
 * back to the Standard shader at full alpha and layer 0. While the view stays blocked, the list is
 * also flushed every 10 seconds, so faded objects reappear and can be faded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraWatch : MonoBehaviour
{
    public Transform Target;
    private Transform _tempTran;
    private Renderer _tempRenderer;
    public Shader shader;
    public Shader alphyShader;

    List<Transform> _renderTrans = new List<Transform>();
    void Start()
    {
        // This overrides any Inspector value, so the restore path uses Standard.
        shader = Shader.Find("Standard");
    }
    float reflashTime;
    void Update()
    {
        Vector3 posT = Target.position;
        Vector3 align = (Target.position - transform.position).normalized;

        Vector3 pos = transform.position;
        float dis = Vector3.Distance(pos, posT);
        RaycastHit[] all = Physics.RaycastAll(pos, align, dis);
        if (all.Length > 1)
        {
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].collider.gameObject.tag == "build")
                {
                    Transform tempTransform = all[i].collider.transform;
                    // Layer 11 is the already-faded mark, so a renderer hit on many frames is
                    // added to the list only once.
                    if (tempTransform.GetComponent<Renderer>() != null && tempTransform.gameObject.layer != 11)
                    {
                        tempTransform.gameObject.layer = 11;
                        _tempRenderer = tempTransform.GetComponent<Renderer>();
                        _renderTrans.Add(tempTransform);

                        SetMaterialsColor(_tempRenderer, 0.6f);
                    }
                }
            }
            reflashTime += Time.deltaTime;
            // The timer only advances while the ray is blocked. After a flush, objects still in
            // the way are faded again on the next frame.
            if (reflashTime > 10)
            {
                if (_renderTrans.Count > 0)
                {
                    for (int i = 0; i < _renderTrans.Count; i++)
                    {
                        _tempTran = _renderTrans[i];
                        _renderTrans[i].gameObject.layer = 0;
                        _tempRenderer = _tempTran.GetComponent<Renderer>();
                        SetMaterialsColor(_tempRenderer, 1f);
                    }
                    _renderTrans.Clear();
                }
                reflashTime = 0f;
            }
        }
        else
        {

            if (_renderTrans.Count > 0)
            {
                for (int i = 0; i < _renderTrans.Count; i++)
                {
                    _tempTran = _renderTrans[i];
                    _renderTrans[i].gameObject.layer = 0;
                    _tempRenderer = _tempTran.GetComponent<Renderer>();
                    SetMaterialsColor(_tempRenderer, 1f);
                }
                _renderTrans.Clear();
            }

        }
    }

    IEnumerator MaterialColorBack()
    {
        yield return new WaitForSeconds(1f);
    }

    void SetMaterialsColor(Renderer _renderer, float Transpa)
    {
        int num = _renderer.sharedMaterials.Length;
        // Alpha below 0.8 selects the transparent shader, otherwise the Standard one. The shader
        // is swapped before the colour is read, and the alpha is then rewritten in _Color.
        if (Transpa < 0.8f)
        {
            for (int i = 0; i < num; i++)
            {
                _renderer.materials[i].shader = alphyShader;
                Color color = _renderer.materials[i].color;
                color.a = Transpa;
                _renderer.materials[i].SetColor("_Color", color);
            }
        }
        else
        {
            for (int i = 0; i < num; i++)
            {
                _renderer.materials[i].shader = shader;
                Color color = _renderer.materials[i].color;
                color.a = Transpa;
                _renderer.materials[i].SetColor("_Color", color);
            }
        }
    }


}
