/*
 * Shows a reward animation of hint icons that fly from this object to a target transform, then
 * adds one hint per arriving icon. Init disables the scene's EventSystem, takes one pooled or new
 * icon per hint from GetHintOb, and starts a staggered DOTween sequence for each through
 * OnAnimationHint. Each icon's arrival calls IncreaseHint on the container and deactivates the
 * icon so it can be reused. Only the last icon's completion turns input back on.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GetHint : MonoBehaviour
{
    public GameObject pfHint;
    /// <summary>
    /// Destination set by Init and read when each icon's move tween is built, so its position is
    /// fixed at that moment.
    /// </summary>
    private Transform target;
    private void Awake()
    {
        target = null;
    }

    public void Init(int value, Transform tg)
    {
        // Moves this object to the end of its parent's children, which draws it above the other UI
        // siblings.
        transform.SetAsLastSibling();
        // With no target or no hints, return before input is disabled, so nothing is shown.
        if (tg == null || value <= 0)
        {
            return;
        }
        float time = 0.4f;
        target = tg;

        // The container is found by object name, with MENU_CONTAINER as the fallback, and it
        // supplies both the EventSystem to block and the IncreaseHint target.
        var container = GameObject.Find("CONTAINER_CONTROLLER");
        EventSystem curEvent = null;
        if (container == null)
            container = GameObject.Find("MENU_CONTAINER");
        if (container != null)
        {
            if( container.GetComponent<ContainerController>())
            {
                curEvent = container.GetComponent<ContainerController>().myEventSystem;
            } else if (container.GetComponent<SceneMenu>())
            {
                curEvent = container.GetComponent<SceneMenu>().myEventSystem;
            }
        }
           

        if (curEvent != null)
            curEvent.enabled = false;

        GameObject ob = null;
        // Icons are staggered 0.4 s apart; for value 3 the delays are 0, 0.4 and 0.8 s.
        for (int i = 0; i < value; i++)
        {
            ob = GetHintOb();
            if (ob != null)
            {
                // All icons run tweens of the same length, so the one with the largest delay
                // finishes last and is the only one that re-enables input.
                if (i == value - 1)
                {
                    OnAnimationHint(ob, container, time * i, () =>
                    {
                        if (curEvent != null)
                            curEvent.enabled = true;
                    });
                }
                else
                {
                    OnAnimationHint(ob, container, time * i);
                }
            }
        }
        
    }


    /// <summary>
    /// Reuses the first inactive child after resetting its scale and position, and instantiates
    /// pfHint under this transform only when no child is free.
    /// </summary>
    GameObject GetHintOb()
    {
        if (transform.childCount > 0)
        {
            foreach (Transform children in transform)
            {
                if (!children.gameObject.activeSelf)
                {
                    children.localScale = Vector3.one;
                    children.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    children.gameObject.SetActive(true);
                    return children.gameObject;
                }
            }
        }

        GameObject ob = Instantiate(pfHint);
        ob.transform.parent = transform;
        ob.transform.localScale = Vector3.one;
        ob.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        return ob;
    }


    void OnAnimationHint(GameObject ob, GameObject container, float delay = 0f, UnityAction OnComplete = null)
    {
        Sequence seq = DOTween.Sequence();
        ob.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // Icons start at 0.8 scale and grow to full size in 0.5 s. The 1 s shrink to half size is
        // a separate tween, so it runs alongside the 1.2 s move rather than after it.
        ob.transform.localScale = Vector3.one * 0.8f;
        if (delay > 0)
            seq.AppendInterval(delay);
        // Icons with a delay of 2 s or more play no sound.
        if (delay < 2f)
        {
            seq.AppendCallback(() =>
            {
                CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Get_Hint);
            });
        }
        seq.Append(ob.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            ob.transform.DOScale(Vector3.one * 0.5f, 1f);
        }));

        seq.Append(ob.transform.DOMove(target.position, 1.2f).OnComplete(() =>
        {
            // Deactivating the icon returns it to the pool used by GetHintOb.
            ob.gameObject.SetActive(false);
            if (container != null)
            {
                if (container.GetComponent<ContainerController>())
                {
                    container.GetComponent<ContainerController>().IncreaseHint();
                }
                else if (container.GetComponent<SceneMenu>())
                {
                    container.GetComponent<SceneMenu>().IncreaseHint();
                }
            }
            if (OnComplete != null)
                OnComplete.Invoke();
        }));
    }
}
