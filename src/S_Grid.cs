/*
 * Fits the play field grid to the brick array size reported by S_Brick_Manager. Init stores the
 * manager on its first call and sets the width scale, the collider depth and the texture tiling;
 * later calls go to Reset, which recomputes the same values from the manager's current size. The
 * collider's bounds are cached because the collider is destroyed outside the editor, and GetBounds
 * falls back to that cache. The other methods swap the alpha mask between an animated stripe and a
 * circle, switch visibility by shader and offset the mask.
 */
using UnityEngine;

public class S_Grid : MonoBehaviour
{
    [SerializeField] private Transform p_thisTransform;
    [SerializeField] private BoxCollider p_activeFieldCollider;
    public Bounds p_activeFieldBounds;
    [SerializeField] private Renderer p_activeFieldRenderer;
    /// <summary>
    /// Renderer material instance taken in Awake; the tiling changes below act on it.
    /// </summary>
    private Material p_activeFieldMaterial;

    [SerializeField] private Animation p_stripeMaskAnimation;
    [SerializeField] private Texture2D p_stripeMask;

    [SerializeField] private Texture2D p_circleMask;

    private static S_Grid Instance;

    private S_Brick_Manager brickManagerScript;

    private int arrayWidth;
    private int arrayHeight;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        p_activeFieldMaterial = p_activeFieldRenderer.material;
    }

    public void Init(S_Brick_Manager brickManager)
    {
        // A stored manager means Init already ran, so only the sizes are refreshed and the
        // argument is ignored.
        if(brickManagerScript != null)
        {
            Reset();
            return;
        }
        brickManagerScript = brickManager;

        if (p_activeFieldCollider == null)
        {
            p_activeFieldCollider = gameObject.AddComponent<BoxCollider>();
        }

        arrayWidth = brickManagerScript.GetArrayWidth();
        arrayHeight = brickManagerScript.GetArrayHeight();

        // The x scale equals the array width, so 12 columns give an x scale of 12; z is flattened
        // to 0.01.
        p_thisTransform.localScale = new Vector3(arrayWidth, p_thisTransform.localScale.y, 0.01f);
        // The collider depth is stretched to 600 local units, while x and y keep their values.
        p_activeFieldCollider.size = new Vector3(p_activeFieldCollider.size.x, p_activeFieldCollider.size.y, 600);

        p_activeFieldMaterial.mainTextureScale = new Vector2(arrayWidth, p_activeFieldMaterial.mainTextureScale.y);
        // The alpha map tiles once per ten cells, so a 12 by 20 array gives (1.2, 2).
        p_activeFieldMaterial.SetTextureScale("_AlphaMap", new Vector2((float)arrayWidth / 10, (float)arrayHeight / 10));

        // Cached here because the collider may be destroyed next.
        p_activeFieldBounds = p_activeFieldCollider.bounds;

        if (brickManagerScript.isEditor == false)
        {
            // Destroy takes effect at the end of the frame, so the bounds cached above are already
            // stored.
            Destroy(p_activeFieldCollider);
        }
    }

    public void Reset()
    {
        // Adds a new collider when an earlier non-editor call destroyed it.
        if (p_activeFieldCollider == null)
        {
            p_activeFieldCollider = gameObject.AddComponent<BoxCollider>();
        }

        arrayWidth = brickManagerScript.GetArrayWidth();
        arrayHeight = brickManagerScript.GetArrayHeight();

        p_thisTransform.localScale = new Vector3(arrayWidth, p_thisTransform.localScale.y, 0.01f);
        p_activeFieldCollider.size = new Vector3(p_activeFieldCollider.size.x, p_activeFieldCollider.size.y, 600);

        p_activeFieldMaterial.mainTextureScale = new Vector2(arrayWidth, p_activeFieldMaterial.mainTextureScale.y);
        p_activeFieldMaterial.SetTextureScale("_AlphaMap", new Vector2((float)arrayWidth / 10, (float)arrayHeight / 10));

        p_activeFieldBounds = p_activeFieldCollider.bounds;

        if (brickManagerScript.isEditor == false)
        {
            Destroy(p_activeFieldCollider);
        }
    }

    public void SetGridAnimationSpeed(bool isActivePauseEnabled = false)
    {
        if (isActivePauseEnabled)
        {
            foreach (AnimationState animationState in p_stripeMaskAnimation)
            {
                animationState.speed = 0.0f;
            }
        }
        else
        {
            foreach (AnimationState animationState in p_stripeMaskAnimation)
            {
                // Dividing by timeScale keeps the stripe at real-time speed; a timeScale of 0.5
                // gives speed 2.
                animationState.speed = 1.0f / Time.timeScale;
            }
        }
    }

    public void SetBrickCircleMask()
    {
        p_stripeMaskAnimation.Stop();
        renderer.material.SetTexture("_AlphaMap", p_circleMask);
        // The circle mask tiles once across the width and once per ten rows.
        p_activeFieldMaterial.SetTextureScale("_AlphaMap", new Vector2(1, (float)arrayHeight / 10));
    }

    public void SetBrickStripeMask()
    {
        renderer.material.SetTexture("_AlphaMap", p_stripeMask);
        // The stripe mask is shown untiled.
        p_activeFieldMaterial.SetTextureScale("_AlphaMap", new Vector2(1, 1));
        p_stripeMaskAnimation.Play();        
    }

    public void SetGridVisible(bool ifVisible)
    {
        if(ifVisible)
        {
            renderer.material.shader = Shader.Find("Transparent/Diffuse");
        }
        else
        {
            renderer.material.shader = Shader.Find("Transparent/Diffuse + Extra Alpha");
        }
    }

    public void SetTextureOffset(Vector2 offset)
    {
        renderer.material.SetTextureOffset("_AlphaMap", offset);
    }

    public Transform GetTransform()
    {
        return p_thisTransform;
    }

    /// <summary>
    /// Once the collider is gone, the bounds cached by Init or Reset are returned.
    /// </summary>
    public Bounds GetBounds()
    {
        if (p_activeFieldCollider == null)
        {
            return p_activeFieldBounds;
        }
        else
        {
            return p_activeFieldCollider.bounds;
        }
    }

    public static S_Grid instance()
    {
        return Instance;
    }
}
