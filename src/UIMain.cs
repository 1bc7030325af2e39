/*
 * Holds the end panel and the text animator, fetching the animator from the same object in Awake.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class UIMain : MonoBehaviour
{
    public GameObject endPanel;
    public UIMainTextAnimator mainTextAnim;

    void Awake()
    {
        mainTextAnim = GetComponent<UIMainTextAnimator>();
    }
    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
