/*
 * Turns a drawn object into a key silhouette. On Awake it darkens its sprites, places a separate
 * key indicator above it and removes its colliders. It then forwards dead, alive and
 * unlock-pending states to that indicator. The indicator is not parented to the silhouette, so
 * OnDestroy removes it explicitly.
 */
using UnityEngine;

/// <summary>
/// Used to tell us what fog group id a key is able to unlock because it's a key.
/// </summary>
public class Component_KeyObject : MonoBehaviour
{
    public FogGroupID fogGroupId;
    public DrawnObject drawnObject = null;

    // Key indicator object.
    private Component_KeyIndicator keyIndicator;

    private void Awake()
    {
        SetupSilhouetteVisuals();

        // Create the key indicator prefab at our position for us to use, and fix it.
        var spriteRenderer = GetComponent<DrawnObject>();
        // Rotation is zeroed during placement so bounds and local offsets are measured unrotated,
        // and it is restored afterwards.
        var initialRotation = spriteRenderer.transform.localRotation;
        spriteRenderer.transform.localRotation = Quaternion.identity;

        DrawnObject keyIndicatorObject = DrawnObject.Create("Key_Cloud_Dungeon");
        GameObject keyIndicatorRoot = keyIndicatorObject.Root;

        Bounds silhouetteBounds = Globals.GetTotalBounds(spriteRenderer.Root);
        keyIndicatorRoot.transform.localPosition = new Vector3(0f, silhouetteBounds.max.y + 0.4f, 0f);
        // Assigning parent keeps world position, so the height just set carries over as a local y.
        // Then x is centred at 0 and z pulled to -2. Unparenting leaves the indicator where it is,
        // so it no longer follows the silhouette.
        keyIndicatorRoot.transform.parent = spriteRenderer.transform;
        keyIndicatorRoot.transform.localPosition = new Vector3(0f, keyIndicatorRoot.transform.localPosition.y, -2f);
        keyIndicatorRoot.transform.parent = null;

        // Store a reference on ourselves.
        keyIndicator = keyIndicatorObject.GetComponent<Component_KeyIndicator>();
        
        spriteRenderer.transform.localRotation = initialRotation;

        foreach (Collider2D collider in GetComponents<Collider2D>())
            Destroy(collider);
    }

    private void SetupSilhouetteVisuals()
    {
        SpriteRenderer silhouette = GetComponent<SpriteRenderer>();
        // Half-transparent black, one sorting step lower, applied to the object's own sprite and
        // its direct children only.
        silhouette.color = new Color(0f, 0f, 0f, 0.5f);
        silhouette.sortingOrder -= 1;

        for (int i = 0; i < transform.childCount; i++)
        {
            SpriteRenderer silhouetteChild = transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>();

            if (silhouetteChild != null)
            {
                silhouetteChild.color = new Color(0f, 0f, 0f, 0.5f);
                silhouetteChild.sortingOrder -= 1;
            }
        }
    }

    private void OnDestroy()
    {
        if (keyIndicator != null)
            keyIndicator.GetComponent<DrawnObject>().DestroyDrawnObject();
    }

    public void MakeDead() { keyIndicator.MakeDead(); }
    public void MakeAlive() { keyIndicator.MakeAlive(); }
    
    public void ValidUnlockPending() { keyIndicator.ValidUnlockPending(); }
    public void ValidUnlockPending_Ended() { keyIndicator.ValidUnlockPending_Ended(); }
}
