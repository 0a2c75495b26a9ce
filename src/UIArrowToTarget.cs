using UnityEngine;

/// <summary>
/// Keeps an arrow at the player's position and points it at either the stairs or a target set by
/// ChangeTarget. Its sprite is shown only when pointing is useful.
/// </summary>
public class UIArrowToTarget : MonoBehaviour
{
    private Stairs stairs;
    private Transform characterTransform;
    private GameObject image;
    public bool notStairs;
    private Transform target;

    private void Start()
    {
        // These references are cached once, so the Stairs, the PlayerController and a child
        // SpriteRenderer must already exist when Start runs.
        stairs = FindObjectOfType<Stairs>();
        characterTransform = FindObjectOfType<PlayerController>().transform;
        image = GetComponentInChildren<SpriteRenderer>().gameObject;
    }

    // Поменять цель
    public void ChangeTarget(Transform target)
    {
        this.target = target;
        // Nothing in this class sets notStairs back to false.
        notStairs = true;
    }

    private void Update()
    {
        // цель не лестница
        if (notStairs && target)
        {
            transform.position = characterTransform.position;
            // выключается, если близко к цели
            image.SetActive(target
                && (transform.position - target.position).sqrMagnitude > 1.5f);

            // Within a squared distance of 1.5, about 1.22 units, of the target, the sprite hides
            // and the rotation keeps its last value.
            if (!image.activeInHierarchy)
                return;

            var diff = target.position - transform.position;
            // Atan2 returns the angle of diff from the +x axis; a diff of (0,1) gives 90 degrees,
            // so the arrow points up.
            var rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);
        }
        // цель - лестница
        else if (!notStairs && !stairs.visible)
        {
            // The stairs arrow shows only while stairs.visible is false. Visible stairs, or
            // notStairs with no target, fall to the final branch, which hides it.
            transform.position = characterTransform.position;
            var diff = stairs.transform.position - transform.position;
            var rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);

            if (!image.activeInHierarchy)
                image.SetActive(true);
        }
        else if (image.activeInHierarchy)
            image.SetActive(false);
    }
}
