using UnityEngine;

// 화면 한 장. UIMgr.AddPage 로 만든 페이지는 그 자리에서 Register 되고(registered),
// 씬에 놓인 페이지는 Start 에서 스스로 Register 된다. UIMgr 는 바닥 페이지라 Awake 에서 registered 를 켠다.
public class UIPage : MonoBehaviour
{
    public bool registered = false;
    [HideInInspector] public Canvas canvas;

    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    protected virtual void Start()
    {
        if (!registered)
        {
            UIMgr.Register(this);
        }
    }

    protected virtual void Update()
    {
    }

    public virtual void Focused() { }
}
