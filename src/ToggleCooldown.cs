/*
 * Runs a card's cooldown. StartCooldown disables the toggle and fills cooldownImage. Update then
 * counts down only while GameManager is in the Playing state, shrinking the fill toward zero, and
 * calls EndCooldown to re-enable the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleCooldown : MonoBehaviour
{
    public GameObject Prefab;//拥有选项点击功能的植物
    public int cost;//植物购买的费用
    public float cooldownDuration;
    public float cooldownTimeRemaining;
    public bool isCooldownActive;
    public Toggle toggle;
    public Image cooldownImage;
    private void Start()
    {
        cooldownImage.fillAmount = 0;
    }
    private void Update()
    {
        if (isCooldownActive && GameManager.Instance.currentState == GameManager.State.Playing)
        {
            cooldownTimeRemaining -= Time.deltaTime;
            // For example, with cooldownDuration 10 and 2.5 seconds left, the fill is 0.25.
            cooldownImage.fillAmount = cooldownTimeRemaining / cooldownDuration;
            if (cooldownTimeRemaining <= 0)
            {
                EndCooldown();
            }

        }
    }
    public void StartCooldown()//开始冷却时间
    {
        cooldownImage.fillAmount = 1;
        isCooldownActive = true;
        toggle.interactable = false;
        cooldownTimeRemaining = cooldownDuration;
    }
    public void EndCooldown()//结束冷却时间
    {
        isCooldownActive = false;
        toggle.interactable = true;
        cooldownImage.fillAmount = 0;
    }
}
