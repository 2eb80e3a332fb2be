/*
 * Drives the Animator's integer "State" parameter, scheduling each state change through
 * DelayInvoke.start coroutines with per-state delays. A negative delay turns that transition off.
 * Show queues 普通状态 and 进场状态. With the defaults (进场动画延时 0, 普通动画延时 1), the Animator gets 进场状态 first
 * and 普通状态 a second later. A press in 普通状态 switches briefly to 选中状态. The 最后一个 flags let one
 * controller report to 界面 when show or hide animations finish.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorControler : MonoBehaviour
{
    /// <summary>
    /// Cast to int as the "State" value, so order matters: 静止状态 is 0, 进场状态 1, 普通状态 2, 选中状态 3, 出场状态
    /// 4.
    /// </summary>
    public enum 动画状态
    {
        静止状态,
        进场状态,
        普通状态,
        选中状态,
        出场状态
    }

    Collider _collider;

    [HideInInspector]
    public Animator 动画;
    public float 进场动画延时;
    public float 普通动画延时 = 1;
    /// <summary>
    /// A negative value, the default here and for 选中动画时长, makes the matching 播放 method return at
    /// once.
    /// </summary>
    public float 出场动画延时 = -1;
    public float 选中动画时长 = -1;
    public bool 最后一个进场动画;
    public bool 最后一个出场动画;
    public BaseUI 界面;

    动画状态 当前状态;

    /// <summary>
    /// Looked up once and then cached; `new` hides the inherited Component.collider.
    /// </summary>
    public new Collider collider
    {
        get
        {
            if (_collider == null)
                _collider = GetComponent<Collider>();

            return _collider;
        }
    }

    [HideInInspector]
    public bool 动画延时中
    {
        get 
        {
            // True only once the delayed 进场状态 change has fired, and until another state replaces
            // it.
            return gameObject.activeInHierarchy && enabled && 当前状态 == 动画状态.进场状态;
        }
    }

    public void 播放音效(string soundName)
    {
        // IndexOf returns -1 for an unknown name, so nothing plays.
        int index = AudioPlayer.soundNames.IndexOf(soundName);

        if (index > -1)
        {
            AudioPlayer.Instance.playSound(index);
        }
    }

    public void 播放音乐(string musicName)
    {
        int index = AudioPlayer.soundNames.IndexOf(musicName);

        if (index > -1)
        {
            AudioPlayer.Instance.playMusic(index);
        }
    }

    public void 所有进场动画播放完毕()
    {
        if (最后一个进场动画 && 界面 != null)
        {
            界面.ShowAnimationEnd();
        }
    }

    public void 所有出场动画播放完毕()
    {
        if (最后一个出场动画 && 界面 != null)
        {
            界面.HideAnimationEnd();
        }
    }

    public void 选中动画结束()
    {

    }

    public void 出场动画结束()
    {

    }

    public void 普通动画结束()
    {

    }

    public void 进场动画结束()
    {

    }

    // Use this for initialization
    void Start()
    {
        动画 = GetComponent<Animator>();
    }

    /// <summary>
    /// 启动动画
    /// </summary>
    public void Show()
    {
        if (enabled)
        {
            播放普通动画();
            播放进场动画();
        }
    }

    void 转换状态(动画状态 状态)
    {
        // A change whose delay ends while the object is inactive or disabled is dropped, and 当前状态
        // keeps its old value.
        if (!gameObject.activeInHierarchy || !enabled)
            return;

        当前状态 = 状态;
        动画.SetInteger("State", (int)状态);
    }

    public void 播放进场动画()
    {
        if (进场动画延时 < 0 
            || !gameObject.activeInHierarchy 
            || !enabled)
            return;

        // Kept off until 进场状态 is set, so presses can't reach OnPress during the entry delay.
        if (collider != null)
            collider.enabled = false;

        StartCoroutine(DelayInvoke.start(
            () =>
            {
                转换状态(动画状态.进场状态);

                if (collider != null)
                    collider.enabled = true;
            },
            进场动画延时
        ));
    }

    public void 播放普通动画()
    {
        if (普通动画延时 < 0
            || !gameObject.activeInHierarchy
            || !enabled)
            return;

        StartCoroutine(DelayInvoke.start(
            () =>
            {
                转换状态(动画状态.普通状态);
            },
            普通动画延时
        ));
    }

    public void 播放选中动画()
    {
        if (选中动画时长 < 0
            || !gameObject.activeInHierarchy
            || !enabled)
            return;

        // Example: with 选中动画时长 0.5, 选中状态 is set now and 普通状态 is restored 0.5 s later.
        转换状态(动画状态.选中状态);

        StartCoroutine(DelayInvoke.start(
            () =>
            {
                转换状态(动画状态.普通状态);
            },
            选中动画时长
        ));
    }

    public void 播放出场动画()
    {
        if (出场动画延时 < 0
            || !gameObject.activeInHierarchy
            || !enabled)
            return;

       StartCoroutine(DelayInvoke.start(
           () =>
           {
               转换状态(动画状态.出场状态);
           },
           出场动画延时
       ));
    }

    void OnPress(bool isOver)
    {
        // Only accepted in 普通状态, so presses during 选中状态 don't restart or stack the timer.
        if (enabled && 当前状态 == 动画状态.普通状态 && gameObject.activeInHierarchy)
        {
            播放选中动画();
        }
    }
}
