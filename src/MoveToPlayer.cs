using UnityEngine;

public class MoveToPlayer : MonoBehaviour
{
    private float distance;
    private Transform target;

    private void FixedUpdate()
    {
        if (!target)
            target = FindObjectOfType<PlayerController>().transform;

        // Squared distance, so the 4 below is 2 metres squared; the parent moves, not this object.
        distance = (target.transform.position - transform.position).sqrMagnitude;

        // иконка от игрока дальше чем на 2 метра - не двигается к нему, ближе - скачет в его сторону
        if (distance < 4f)
            transform.parent.Translate((target.transform.position - transform.position) * Time.deltaTime);
    }
}
