/*
 * Pickup placed at a grid index that registers a minimap icon on Start. When an object tagged
 * "mouse" enters its trigger, it reports itself to the brick manager, spawns a particle, plays a
 * sound and removes itself and its icon. It stores how much nearer it is to the reel than to the
 * cheese, and the static comparer sorts pickups by that value.
 */
using System;
using UnityEngine;

public class S_DestroyCollectible : S_Mono {

    private S_Brick_Manager brickManagerScript;

    private Vector2 arrayIndex;

    /// <summary>
    /// Distance to the reel minus distance to the cheese, in grid units; lower means relatively
    /// closer to the reel.
    /// </summary>
    private float p_distanceFromReelAndCheese;

    private S_GUI_SpriteElement p_destroyMiniMapIcon;
    public GameObject collectParticlePrefab;

    void Start () {
        brickManagerScript = S_Brick_Manager.instance();
        S_MiniMap.instance().AddDestroyIcon(this.gameObject);
    }

    public void OnTriggerEnter(Collider other) {
        if(other.tag.Equals("mouse")) {
            Collected();
        }
    }

    //remove the destroy points and create particle.
    private void Collected() {
        Destroy(collider);
        Instantiate(collectParticlePrefab, transform.position, Quaternion.identity);
        brickManagerScript.DestroyTokenCollected(this);
        AudioController.Play("DestroyPointsIncrease");
        DeleteObject();
    }
    
    public void SetIcon(S_GUI_SpriteElement destroyIcon) {
        p_destroyMiniMapIcon = destroyIcon;
        // Reads arrayIndex.x, so SetArrayIndex should run before SetIcon.
        S_MiniMap.instance().SetIcon(arrayIndex.x, p_destroyMiniMapIcon);
    }

    public void SetArrayIndex(Vector2 arrayIndex) {
        this.arrayIndex = arrayIndex;
        CalculateDistanceFromReel();
    }

    //compare distances
    public static int CompareDestroysByReelDistance(S_DestroyCollectible collectible1, S_DestroyCollectible collectible2) {
        // Suited to List.Sort: nulls come first, then pickups in ascending reel-minus-cheese
        // order. Ties return 0, so equal pickups may end up in any order.
        if (collectible1 == null) {
            if (collectible2 == null) {
                return 0;
            }
            return -1;
        } else {
            if (collectible2 == null) {
                return 1;
            }
            int distanceFromReel = collectible1.p_distanceFromReelAndCheese.CompareTo(collectible2.p_distanceFromReelAndCheese);
            if (distanceFromReel != 0) {
                return distanceFromReel;
            }
            return 0;
        }
    }

    //Get the distance relative to the reel.
    public void CalculateDistanceFromReel() {
        // Example: reel at (0,0), cheese at (10,0) and index (3,4) give 5 - 8.06 = -3.06.
        p_distanceFromReelAndCheese = Vector2.Distance(S_Reel.instance().GetArrayIndex(), arrayIndex) - Vector2.Distance(S_Cheese.instance().GetArrayIndex(), arrayIndex);
    }

    public Vector2 GetArrayIndex() {
        return arrayIndex;
    }

    public void DeleteObject() {
        if(p_destroyMiniMapIcon) {
            S_MiniMap.instance().DeleteDestroyIcon(p_destroyMiniMapIcon);
        }
        Destroy(this.gameObject);
    }
}
