/*
 * Builds a CatmanAnim over the first child and the transform of that child's first child's
 * SpriteRenderer in Awake, starts it in Start, and tears it down on destroy.
 */
using UnityEngine;

public class  CatmanLore : MonoBehaviour
{
    CatmanAnim animator;
    Transform animRoot;
    SpriteRenderer visual;

    void Awake()
    {
      
            animRoot = transform.GetChild(0);
            visual = transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
    
        animator = new CatmanAnim();

        animator.Init(animRoot, visual.transform);
    }
   
        void Start()
    {

        animator.StartAnim();
    
    }

    void OnDestroy()
    {
        animator.Destroy();
    }
}
