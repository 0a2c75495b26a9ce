/*
 * Shows floating UI text from a fixed pool of 85 prefab instances, reused in turn. CreatePopupText
 * writes text, colour and size into the next slot and starts a coroutine that shows it for two
 * seconds. poolIndex wraps to 0 after the last slot, so more than 85 popups within two seconds
 * replace the oldest ones still on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTextManager : MonoBehaviour {

    public GameObject popupPrefab;
    public Transform canvas;

    List<GameObject> popupPool;
    Coroutine[] popupTimers;
    int poolIndex = 0;

    public bool showPopup = true;
    public bool firstInH = true;

    void Awake() {
        canvas.gameObject.SetActive(false);
        canvas.gameObject.SetActive(true);
        CreatePool(85);
    }

    void CreatePool(int size) {
        popupPool = new List<GameObject>();
        popupTimers = new Coroutine[size];

        // Without an assigned prefab, the prefab is loaded from Resources and the canvas is
        // replaced by the first Canvas found, even if a canvas was assigned.
        if (!popupPrefab) {
            popupPrefab = Resources.Load<GameObject>("Prefabs/UIs/_PopupDamage");
            canvas = FindObjectOfType<Canvas>().transform;
        }


        Transform g = new GameObject("POPUPS").transform;
        g.parent = canvas;
        // As the first sibling, the container is drawn before the canvas's other children, so
        // popups appear behind them.
        if (firstInH) {
            g.transform.SetSiblingIndex(0);
        }
        for (int i = 0; i < size; i++) {
            GameObject p = Instantiate(popupPrefab);
            p.transform.SetParent(g);
            p.SetActive(false);
            popupPool.Add(p);
        }
    }

    public void CreatePopupText(Vector2 screenPosition, string text, Color color, float size = 1f) {
        if (showPopup) {
            // The jitter is at most half a pixel on each screen axis. Font size is 25 times size,
            // truncated, so a size of 1.5 gives 37.
            screenPosition += new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
            popupPool[poolIndex].transform.position = screenPosition;
            popupPool[poolIndex].GetComponentInChildren<Text>().text = text;
            popupPool[poolIndex].GetComponentInChildren<Text>().color = color;
            popupPool[poolIndex].GetComponentInChildren<Text>().fontSize = (int)(25 * size);


            // Each use starts its own two-second timer; a reused slot's earlier timer is stopped
            // first, so it cannot hide the new text early.
            if (popupTimers[poolIndex] != null)
                StopCoroutine(popupTimers[poolIndex]);
            popupTimers[poolIndex] = StartCoroutine(DeactevePopup(poolIndex));

            if (poolIndex < popupPool.Count - 1)
                poolIndex++;
            else
                poolIndex = 0;
        }
    }

    /// <summary>
    /// The slot becomes active as soon as StartCoroutine is called, because the code before the
    /// first yield runs at once.
    /// </summary>
    IEnumerator DeactevePopup(int index) {
        popupPool[index].SetActive(true);
        yield return new WaitForSeconds(2f);
        popupPool[index].SetActive(false);
    }
}
