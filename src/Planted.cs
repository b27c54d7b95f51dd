/*
 * Lets the player pick a plant card and plant it on a free Ground square for its cost, while
 * showing two previews. One follows the mouse, and a half-transparent one snaps to the square
 * under the cursor. Card toggles set selectedIndex, which Update uses to build previews, place the
 * plant, charge currentMoney and start the card's cooldown; right-click clears the selection.
 * Every frame it also refreshes the money text and which cards can be clicked, based on money,
 * cooldown and GameManager state. AddCard and RemoveCard change the card list at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Planted : MonoBehaviour
{
    /// <summary>
    /// Shows currentMoney and is rewritten every frame.
    /// </summary>
    [SerializeField] private TextMeshProUGUI Text;
    /// <summary>
    /// Cards in display order; selectedIndex and the cooldown coroutines hold indexes into this
    /// list.
    /// </summary>
    public List<ToggleCooldown> toggleCooldownsList = new List<ToggleCooldown>();
    /// <summary>
    /// Inert copy of the selected plant that follows the mouse.
    /// </summary>
    private GameObject previewObject;
    /// <summary>
    /// -1 means no card is selected; any other value indexes toggleCooldownsList.
    /// </summary>
    public int selectedIndex = -1;
    /// <summary>
    /// Half-transparent copy on the free Ground square under the cursor, or null when there is
    /// none.
    /// </summary>
    private GameObject hoverPreviewObject;

    /// <summary>
    /// Played once per successful planting.
    /// </summary>
    private AudioSource audio;
    /// <summary>
    /// Effect spawned under each new plant.
    /// </summary>
    public GameObject dirt;

    /// <summary>
    /// Spent on planting and compared with each card's cost every frame.
    /// </summary>
    public int currentMoney;

    void Start()
    {
        audio = GetComponent<AudioSource>();

    
        for (int i = 0; i < toggleCooldownsList.Count; i++)
        {
            // Each listener looks its card's index up when the event fires, so it stays correct
            // after earlier cards are removed.
            ToggleCooldown card = toggleCooldownsList[i];
            toggleCooldownsList[i].toggle.onValueChanged.AddListener((isOn) => OnToggleValueChanged(toggleCooldownsList.IndexOf(card), isOn));
        }
    }

    /// <summary>
    /// Only a toggle switching on during Playing counts. Turning the previous card off keeps one
    /// selected; that toggle's own call arrives with isOn false and is ignored. Dropping the
    /// preview lets Update rebuild it from the new card.
    /// </summary>
    public void OnToggleValueChanged(int index, bool isOn)
    {
        if (isOn && GameManager.Instance.currentState == GameManager.State.Playing)
        {
            if (selectedIndex != -1 && selectedIndex != index)
            {
                toggleCooldownsList[selectedIndex].toggle.isOn = false;
            }
            selectedIndex = index;
            DestroyPreviewObject();
        }
    }

    void Update()
    {
        Text.text = currentMoney.ToString();

        UpdateToggleInteractability();

        if (selectedIndex != -1 && GameManager.Instance.currentState == GameManager.State.Playing)
        {
            ToggleCooldown selectedToggle = toggleCooldownsList[selectedIndex];
            // Built once per selection; clearing it through DestroyPreviewObject makes the next
            // frame build one for the current card.
            if (previewObject == null && selectedToggle.Prefab != null)
            {
                previewObject = Instantiate(selectedToggle.Prefab);
                // Animation, colliders and the plant behaviours are switched off so the preview
                // neither moves, gets hit nor acts.
                previewObject.GetComponent<Animator>().enabled = false;

                previewObject.GetComponent<Collider2D>().enabled = false;
            
                // GetComponent<Collider2D> returns only one collider, so a BoxCollider2D on the
                // same object is turned off separately.
                BoxCollider2D boxCollider = previewObject.GetComponent<BoxCollider2D>();
                
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }

                Sunflower sunflower = previewObject.GetComponent<Sunflower>();
                
                if (sunflower != null)
                {
                    sunflower.enabled = false;
                }

                Potatomine potatomine = previewObject.GetComponent<Potatomine>();
                
                if (potatomine != null)
                {
                    potatomine.enabled = false;
                }

                Nut nut = previewObject.GetComponent<Nut>();
                
                if (nut != null)
                {
                    nut.enabled = false;
                }

                HPcontrol hpControl = previewObject.GetComponent<HPcontrol>();
  
                if (hpControl != null)
                {
                    hpControl.enabled = false;
                }
            }
            
        }

        // The point given by the CircleCollider2D offset, taken through the root transform, is
        // moved onto the cursor rather than the pivot. For example, if that point is 0.2 above the
        // pivot, the pivot ends 0.2 below the mouse.
        if (previewObject != null)
        {
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            CircleCollider2D circleCollider = previewObject.GetComponentInChildren<CircleCollider2D>();
            
            if (circleCollider != null)
            {
                Vector3 offset = circleCollider.offset;
                Vector3 worldOffset = previewObject.transform.TransformPoint(offset);
                Vector3 moveOffset = mouseWorldPos - (Vector2)worldOffset;
                previewObject.transform.position += moveOffset;
            }
            else
            {
                previewObject.transform.position = mouseWorldPos;
            }
            HandleHoverPreview();
        }

        // A left click plants only when the cursor is over a free Ground square and currentMoney
        // covers the cost. Otherwise nothing happens and the card stays selected.
        if (Input.GetMouseButtonDown(0) && selectedIndex != -1 && GameManager.Instance.currentState == GameManager.State.Playing)
        {
            Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            bool isValidGround = false;
            Vector2 containerPosition = Vector2.zero;
            Square targetSquare = null;

            // The tag test runs first, so colliders without a Square are skipped before 占有 is
            // read; the first match wins and its bounds centre becomes the planting point.
            foreach (var col in colliders)
            {
                Square square = col.GetComponent<Square>();
                
                if (col.tag == "Ground" && square.占有 == false)
                {
                    isValidGround = true;
                    containerPosition = col.bounds.center;
                    targetSquare = square;
                    break;
                }
            }
            
            ToggleCooldown selectedToggle = toggleCooldownsList[selectedIndex];

            if(currentMoney >= selectedToggle.cost)
            {
                if (isValidGround)
                {
                    GameObject objectToInstantiate = selectedToggle.Prefab;
                    CircleCollider2D prefabCollider = objectToInstantiate.GetComponentInChildren<CircleCollider2D>();
                    Vector2 instantiatePosition = containerPosition;

                    // The prefab's circle offset, scaled by its local scale, is subtracted so the
                    // collider centre lands on the square centre. For example, offset (0, 0.5) at
                    // scale 2 puts the pivot 1 unit below it.
                    if (prefabCollider != null)
                    {
                        Vector2 offset = prefabCollider.offset;
                        Vector2 scaledOffset = new Vector2(offset.x * objectToInstantiate.transform.localScale.x, offset.y * objectToInstantiate.transform.localScale.y);
                        instantiatePosition = containerPosition - scaledOffset;
                    }
                    GameObject newObject = Instantiate(objectToInstantiate, instantiatePosition, Quaternion.identity);
                    // Every collider in the new plant and its children is turned on, whatever the
                    // prefab had.
                    Collider2D[] childColliders = newObject.GetComponentsInChildren<Collider2D>();
                    
                    foreach (Collider2D col in childColliders)
                    {
                        col.enabled = true;
                    }

                    Cherrybomb boom = newObject.GetComponent<Cherrybomb>();
                    
                    // A Cherrybomb starts its half-second countdown as soon as it is placed.
                    if (boom != null)
                    {
                        boom.Activate();
                    }

                    // The plant becomes a child of the square and takes its sorting order from the
                    // square's 层数.
                    newObject.transform.SetParent(targetSquare.transform);
                    
                    SpriteRenderer spriteRenderer = newObject.GetComponent<SpriteRenderer>();
                    
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.sortingOrder = targetSquare.层数;
                    }


                   // Money is deducted only after a placement has succeeded.
                   currentMoney -= selectedToggle.cost;

                    audio.Play();

                    // Dirt appears 0.3 units below the square centre.
                    Vector2 dirtPosition = new Vector2(containerPosition.x, containerPosition.y - 0.3f);
                    Instantiate(dirt, dirtPosition, Quaternion.identity);

                    // The previews are cleared and the cooldown started with the current index
                    // before selectedIndex is reset to -1. The next plant then needs a fresh card
                    // choice.
                    DestroyPreviewObject();
                    DestroyHoverPreviewObject();
                    
                    StartCooldownAndDisableToggle(selectedIndex);
                    
                    selectedIndex = -1;
                }
            }
        }
        else if (Input.GetMouseButtonDown(1) && selectedIndex != -1)
        {
            // Right-click cancels the selection and both previews without any charge.
            DestroyPreviewObject();
            DestroyHoverPreviewObject();
            selectedIndex = -1;
        }
    }

    /// <summary>
    /// Finds a free Ground square under the cursor, using the same test as the click. If there is
    /// one and no hover copy exists, it builds a half-transparent, inert copy there; if there is
    /// none, any existing copy is destroyed. The copy is re-aligned on every call, so it moves from
    /// square to square with the cursor.
    /// </summary>
    private void HandleHoverPreview()
    {
        Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        bool isValidGround = false;
        Vector2 containerPosition = Vector2.zero;

        foreach (var col in colliders)
        {
            
            Square square = col.GetComponent<Square>();
            
            if (col.tag == "Ground" && square.占有 == false)
            {
                isValidGround = true;
                containerPosition = col.bounds.center;
                break;
            }
        }
        
        ToggleCooldown selectedToggle = toggleCooldownsList[selectedIndex];

        if (isValidGround && selectedToggle.Prefab != null && hoverPreviewObject == null && GameManager.Instance.currentState == GameManager.State.Playing)
        {
            hoverPreviewObject = Instantiate(selectedToggle.Prefab, containerPosition, Quaternion.identity);

            hoverPreviewObject.GetComponent<Animator>().enabled = false;
                    
            // Only direct children are checked, so animators deeper in the hierarchy keep running.
            foreach (Transform child in hoverPreviewObject.transform)
            {
                Animator animator = child.GetComponent<Animator>();
                
                if (animator != null)
                {
                    animator.enabled = false;
                }
            }
            
            hoverPreviewObject.GetComponent<Collider2D>().enabled = false;

            BoxCollider2D boxCollider = hoverPreviewObject.GetComponent<BoxCollider2D>();
            
            if (boxCollider != null)
            {
                boxCollider.enabled = false;
            }

            Sunflower sunflower = hoverPreviewObject.GetComponent<Sunflower>();
            
            if (sunflower != null)
            {
                sunflower.enabled = false;
            }

            Potatomine potatomine = hoverPreviewObject.GetComponent<Potatomine>();
            
            if (potatomine != null)
            {
                potatomine.enabled = false;
            }

            Nut nut = hoverPreviewObject.GetComponent<Nut>();
            
            if (nut != null)
            {
                nut.enabled = false;
            }

            HPcontrol hpControl = hoverPreviewObject.GetComponent<HPcontrol>();
            
            if (hpControl != null)
            {
                hpControl.enabled = false;
            }

            // Alpha 0.5 and sortingOrder 0 on every renderer, children included, mark the copy as
            // a ghost.
            SpriteRenderer[] spriteRenderers = hoverPreviewObject.GetComponentsInChildren<SpriteRenderer>();
            
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                Color color = renderer.color;
                color.a = 0.5f;
                renderer.color = color;
                renderer.sortingOrder = 0;
            }

            AdjustPositionToAlignCollider(hoverPreviewObject, ref containerPosition);
        }
        else if (!isValidGround && hoverPreviewObject != null)
        {
            DestroyHoverPreviewObject();
        }
        if (hoverPreviewObject != null)
        {
           
            AdjustPositionToAlignCollider(hoverPreviewObject, ref containerPosition);
        }
    }

    /// <summary>
    /// Moves obj so that the world point of its CircleCollider2D offset sits on targetPosition,
    /// then writes the new pivot back through ref. For example, with that point 0.3 right of the
    /// pivot and a target of (2, 1), the pivot goes to (1.7, 1). Without a circle collider, the
    /// pivot goes to the target directly.
    /// </summary>
    private void AdjustPositionToAlignCollider(GameObject obj, ref Vector2 targetPosition)
    {
        CircleCollider2D circleCollider = obj.GetComponentInChildren<CircleCollider2D>();
        
        if (circleCollider != null)
        {
            Vector3 offset = circleCollider.offset;
            Vector3 worldOffset = obj.transform.TransformPoint(offset);
            Vector3 moveOffset = targetPosition - (Vector2)worldOffset;
            obj.transform.position += moveOffset;
            targetPosition = obj.transform.position;
        }
        else
        {
            obj.transform.position = targetPosition;
        }
    }

    /// <summary>
    /// Starts the card's own cooldown and schedules its end after cooldownDuration seconds.
    /// </summary>
    private void StartCooldownAndDisableToggle(int index)
    {
        toggleCooldownsList[index].StartCooldown();
        StartCoroutine(WaitForCooldown(index));
    }

    /// <summary>
    /// cooldownDuration is read once when the wait begins; EndCooldown then goes to whatever card
    /// sits at that index.
    /// </summary>
    IEnumerator WaitForCooldown(int index)
    {
        yield return new WaitForSeconds(toggleCooldownsList[index].cooldownDuration);
        toggleCooldownsList[index].EndCooldown();
    }

    /// <summary>
    /// During Playing a card is clickable only when it is not cooling down and money reaches its
    /// cost, so a cost of 100 with 75 money is disabled. In Move every card is disabled, and in
    /// other states interactability is left unchanged.
    /// </summary>
    void UpdateToggleInteractability()
    {
        foreach (var toggleCooldown in toggleCooldownsList)
        {
            if (GameManager.Instance.currentState == GameManager.State.Playing)
            {
                if (!toggleCooldown.isCooldownActive)
                {
                    toggleCooldown.toggle.interactable = currentMoney >= toggleCooldown.cost;
                }
                else
                {
                    toggleCooldown.toggle.interactable = false;
                }
            }
            else if (GameManager.Instance.currentState == GameManager.State.Move)
            {
                toggleCooldown.toggle.interactable = false;
            }
            
            
        }
    }

    /// <summary>
    /// Setting the field to null makes the null checks true at once, since Destroy only takes
    /// effect at the end of the frame.
    /// </summary>
    void DestroyPreviewObject()
    {
        if (previewObject != null)
        {
            Destroy(previewObject);
            previewObject = null;
        }
    }

    void DestroyHoverPreviewObject()
    {
        if (hoverPreviewObject != null)
        {
            Destroy(hoverPreviewObject);
            hoverPreviewObject = null;
        }
    }

    /// <summary>
    /// The listener looks the index up when fired. If the same card is added twice, IndexOf finds
    /// the first entry.
    /// </summary>
    public void AddCard(ToggleCooldown toggleCooldown)
    {
        toggleCooldownsList.Add(toggleCooldown);
        toggleCooldown.toggle.onValueChanged.AddListener((isOn) => OnToggleValueChanged(toggleCooldownsList.IndexOf(toggleCooldown), isOn));
        
    }

    /// <summary>
    /// Does nothing for a card that is not in the list, and removes only the first entry if it
    /// appears twice.
    /// </summary>
    public void RemoveCard(ToggleCooldown toggleCooldown)
    {
        int index = toggleCooldownsList.IndexOf(toggleCooldown);
        
        if (index != -1)
        {
            toggleCooldownsList.RemoveAt(index);
        }

    }

    /// <summary>
    /// True while the mouse-following preview exists, that is, while a card is selected during
    /// Playing.
    /// </summary>
    public bool HasPreviewObject()
{
    return previewObject != null;
}
}
