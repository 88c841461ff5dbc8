/*
 * Pooled floating text that shows the coin reward for the last killed monster. startBullet
 * activates it and sets the text. FixedUpdate then moves it up 2 units per second and takes its
 * alpha from TextFallCurve. After one second it deactivates and returns itself to SimplePool.
 */
using UnityEngine;
using System.Collections;

public class killsText : MonoBehaviour {
    private bool fly;
    public AnimationCurve TextFallCurve;//кривая модификации размера текста
    private TextMesh textmesh;
    private Transform thisTransform;
    private float batutTextCurveTime;
    private Color _color;
    /// <summary>
    /// Запуск и настройка пульной UI текста 
    /// </summary>
    public void startBullet()
    {
        batutTextCurveTime = 0;
        TextFallCurve.Evaluate(batutTextCurveTime);
        fly = true;
        gameObject.SetActive(true);
        textmesh.text = "+ " + MyPlayerSettings.instance.CurrentKilledMonsterCoins;
        StartCoroutine("stop");
    }
    void Awake() {
       
        thisTransform = GetComponent<Transform>();
        textmesh = GetComponent<TextMesh>();
     
        // The starting color is cached so each frame changes only the alpha, using the curve's
        // value rather than the previous frame's.
        _color = textmesh.color;
    }

    IEnumerator stop() {
        yield return new WaitForSeconds(1);
        fly = false;
        gameObject.SetActive(false);
        SimplePool.instance.Despawn(gameObject);
    }
    void FixedUpdate() {
        if (fly) {
            batutTextCurveTime += Time.deltaTime;
            textmesh.color = new Color(_color.r, _color.g, _color.b, TextFallCurve.Evaluate(batutTextCurveTime));
            thisTransform.Translate(Vector3.up * Time.deltaTime * 2);

        }
    }


}
