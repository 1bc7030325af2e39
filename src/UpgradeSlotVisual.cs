/*
 * Draws one upgrade slot. Initialize links it to its slot and entity, and Update shows the fire
 * backdrop each frame while the slot can be bought. OpenMe and UpdateVisual refresh the level
 * text, icon and back-box color. Scale animations go through UpgradeSlotVisualAnimator on the
 * first child, and SetupLR spawns a line that grows toward a neighbouring slot.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSlotVisual : MonoBehaviour
{
    private UpgradeSlot _slot;
    private CMSEntity _config;
    private UpgradeSlotVisualAnimator Animator;

    [Header("Images")]
    public Image _backBox, _icon, _backFire;
    public TMPro.TMP_Text indicator;

    public void Awake()
    {
        Animator = new UpgradeSlotVisualAnimator();
        // The animator scales only the first child and leaves this transform's own scale
        // untouched.
        Animator.Init(transform.GetChild(0));
    }

    public void Initialize(UpgradeSlot slot, CMSEntity entity)
    {
        _slot = slot;
        _config = entity;

        // The material is copied so the offset below changes only this slot's instance, not the
        // shared material.
        _backFire.material = new Material(_backFire.material);
        // Offsetting by world position keeps neighbouring slots' distortion from looking
        // identical.
        _backFire.material.SetTextureOffset("_DistortTex", new Vector2(transform.position.x, transform.position.y));
    }

    public void Update()
    {
        // Update can run before Initialize; until then no slot is linked.
        if (_slot == null)
            return;

        var isActive = _slot.State.IsRevealed
                    && !_slot.State.isMaxed
                    && _slot.config.GetRealCost(_slot.State.CurrentLevel).PayableCost();

        _backFire.gameObject.SetActive(isActive);
    }

    private void UpdateIndicator()
    {
        string text = _slot.State.CurrentLevel.ToString() + "/" + _slot.State.MaxLevel.ToString();
        // Hidden slots show empty text; a revealed slot at level 1 of 3 shows 1/3.
        indicator.text = _slot.State.IsRevealed ? text : "";
    }

    public void OpenMe()
    {
        UpdateIndicator();
        _icon.sprite = _config.Get<TagSprite>().sprite;

        PunchSize(0.5f);
    }   

    public void AppearAnim()
    {
        Animator.Show();
    }

    public void UpdateVisual()
    {
        UpdateIndicator();

        // Partial progress gets the between color; a slot at level 0 keeps whatever color it has.
        if (!_slot.State.isMaxed && _slot.State.CurrentLevel != 0)
        {
            _backBox.color = CMS.GetConfig<ConfigUpgradeSlot>().SimpleBetweenColor;
            return;
        }

        if (_slot.State.isMaxed)
        {
            _backBox.color = CMS.GetConfig<ConfigUpgradeSlot>().SimpleCompleteColor;
        }
    }

    public async UniTask SetupLR(Transform target)
    {
        GameObject line = Instantiate(CMS.GetConfig<ConfigPrefabs>().lineRenderer, transform.position, Quaternion.identity);
            
        line.transform.SetParent(transform.parent, true);
        line.transform.SetAsLastSibling();

        LineRenderer lr = line.GetComponent<LineRenderer>();
        lr.transform.position = Vector3.zero;
        var first = transform.TransformPoint(Vector3.zero);
        var second = target.TransformPoint(Vector3.zero);
        lr.SetPosition(0, first);
        // Both points start at this slot, then point 1 tweens to the target over 0.25 s so the
        // line grows outward.
        lr.SetPosition(1, first);

        await DOTween.To(() => lr.GetPosition(1), x => lr.SetPosition(1, x), second, 0.25f).AsyncWaitForCompletion().AsUniTask();
            
    }

    public void PunchSize(float power = -0.3f)
    {
        Animator.Punch(power);
    }

    public void SizeOn()
    {
        Animator.SizeOn();
    }

    public void SizeOut()
    {
        Animator.SizeOut();
    }
}
