using System.Collections;
using UnityEngine;

/// <summary>
/// Clicking the cannon starts aiming; a second left-click fires at the cursor, and a right-click
/// cancels without starting the cooldown.
/// </summary>
public class CannonController : MonoBehaviour
{
    [Header("References")]
    public GameObject aimPointPrefab;  // Prefab for the aiming point
    public GameObject trackingProjectilePrefab;  // Prefab for the tracking projectile
    public GameObject explosionEffect;  // Effect to be instantiated on explosion
    public Animator cannonAnimator;  // Reference for cannon animator
    public Transform fireplace;

    [Header("Settings")]
    public float cooldownTime = 20f;  // Cooldown time for firing
    public float projectileSpeed = 5;  // Speed of the projectile
    public float mainExplosionRadius = 0.8f;  // Radius for explosion
    public float secondaryExplosionRadius = 0.5f;

    [Header("Damage Settings")]
    public int mainExplosionDamage = 1800;
    public int secondaryExplosionDamage = 600;

    private GameObject currentAimPoint;  // Current instance of the aim point
    private bool isReady = true;  // Track whether the cannon is ready to fire
    private bool isAiming = false;  // Track if the player is currently aiming

    private Camera mainCamera;
    private Collider2D cannonCollider;

    void Start()
    {
        cannonAnimator = GetComponent<Animator>();
        cannonAnimator.Play("ready");
        mainCamera = Camera.main;
        cannonCollider = GetComponent<Collider2D>();
    }

    void Update()
    {
        // While aiming, clicks go to aiming, so the click that fires cannot also start a new aim.
        if (isAiming)
        {
            HandleAimingInput();
        }
        else if (isReady && Input.GetMouseButtonDown(0))  // Left-click to initiate aiming
        {
            HandleCannonClick();
        }
    }

    void HandleCannonClick()
    {
        Vector2 clickPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // Aiming starts only when the click lands on this cannon's own collider.
        if (cannonCollider.OverlapPoint(clickPosition))
        {
            StartAiming();
        }
    }

    void StartAiming()
    {
        isAiming = true;

        // Instantiate aim point at mouse position
        Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;  // Ensure it’s in 2D plane
        currentAimPoint = Instantiate(aimPointPrefab, mousePosition, Quaternion.identity);
    }

    void HandleAimingInput()
    {
        // Update aim point position
        Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;  // Ensure it’s in 2D plane
        currentAimPoint.transform.position = mousePosition;

        // Fire on left-click
        if (Input.GetMouseButtonDown(0))
        {
            // The same click that fires also ends aiming and starts the cooldown, so the cannon
            // fires once per cooldown.
            FireTrackingProjectile(mousePosition);
            Destroy(currentAimPoint);
            isAiming = false;
            StartCoroutine(Cooldown());
        }

        // Cancel aiming on right-click
        if (Input.GetMouseButtonDown(1))
        {
            CancelAiming();
        }
    }

    void CancelAiming()
    {
        Destroy(currentAimPoint);
        isAiming = false;
    }

    void FireTrackingProjectile(Vector3 targetPosition)
    {
        GameObject trackingProjectile = Instantiate(trackingProjectilePrefab, fireplace.transform.position, Quaternion.identity);
        trackingProjectile.GetComponent<TrackingProjectile>().Initialize(
            targetPosition, projectileSpeed, explosionEffect,
            mainExplosionRadius, secondaryExplosionRadius,
            mainExplosionDamage, secondaryExplosionDamage
        );
    }

    IEnumerator Cooldown()
    {
        // isReady is cleared before the wait so clicks during the cooldown are ignored.
        isReady = false;
        cannonAnimator.Play("cd");
        yield return new WaitForSeconds(cooldownTime);
        isReady = true;
        cannonAnimator.Play("ready");
    }
}
