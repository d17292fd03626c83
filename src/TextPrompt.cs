/*
 * Singleton floating text that shows a short message at the pointer, then rises and fades out.
 * Each ShowText call cancels the running tweens before starting new ones, so a new message
 * replaces the old one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextPrompt : MonoBehaviour {

    public static TextPrompt Instance;
    private Text textComponent;
    private void Awake()
    {
        Instance = this;
        textComponent = GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
        // Parks the text at y = -10000 so it stays out of view until it is first shown.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10000);
    }


    /// <summary>
    /// 展示提示文字
    /// </summary>
    /// <param name="_child">父物体</param>
    /// <param name="_tip">提示文字</param>
    public void ShowText(Transform _child, string _tip) {

        //清除之前的动画
        GetComponent<RectTransform>().DOKill();
        GetComponent<Text>().DOKill();

        // A null target falls back to this object's own transform for the pointer conversion.
        if (_child == null) {
            _child = transform;
        }

        textComponent.text = _tip;

        //获取鼠标的位置
        Vector2 mouse = RectTransformTool.MousePointToCanvasPoint(_child);
        GetComponent<RectTransform>().anchoredPosition = mouse;
        
        //文本上移
        GetComponent<RectTransform>().DOAnchorPosY(mouse.y + 200, 2f).OnComplete(delegate {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        });

        //文本渐变消失
        textComponent.DOFade(1, 0.5f).OnComplete(delegate {
            textComponent.DOFade(0, 1.5f);
        });
    }

    /// <summary>
    /// 创建文本物体
    /// </summary>
    public Transform CreateText() {
        // Builds a white 200 by 40 text object with font size 30 under the scene object named
        // Canvas and returns its transform.
        GameObject go = new GameObject("TextPrompt");

        //创建RectTransform组件
        go.AddComponent<RectTransform>();
        //创建Text组件
        go.AddComponent<Text>().color = Color.white;
        go.GetComponent<Text>().fontSize = 30;
        go.GetComponent<Text>().GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);

        go.transform.SetParent(GameObject.Find("Canvas").transform);

        return go.transform;
    }

    // Update is called once per frame
    void Update () {
        
	}
}
