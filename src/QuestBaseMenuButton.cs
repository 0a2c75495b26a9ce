/*
 * Drives one quest row in the base menu. Initialize shows the checkmark and reward button for a
 * ready quest and hides them otherwise. It uses minDescrPosition or maxDescrPosition with x as the
 * left offset and y as the width, so the description narrows to make room for the button.
 * GetReward removes the quest ID from the "*"-separated radiantToday pref, spawns reward gems,
 * deletes the quest and destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestBaseMenuButton : MonoBehaviour {

	public GameObject checkmark;
	public Text questDescription;
	public GameObject getRewardButton;
	public Text rewardValue;
	public Image rewardIcon;

	Quest q;

    public Vector2 minDescrPosition;
    public Vector2 maxDescrPosition;

    public GameObject FloatGemPREFAB;

    public void Initialize (Quest q) {

		if (q.IsReady) {
			checkmark.SetActive (true);
			getRewardButton.SetActive (true);

		    questDescription.rectTransform.offsetMin = new Vector2(minDescrPosition.x, questDescription.rectTransform.offsetMin.y);
            questDescription.rectTransform.sizeDelta = new Vector2(minDescrPosition.y, questDescription.rectTransform.sizeDelta.y);

		} else {
			checkmark.SetActive (false);
			getRewardButton.SetActive (false);

		    questDescription.rectTransform.offsetMin = new Vector2(maxDescrPosition.x, questDescription.rectTransform.offsetMin.y);
            questDescription.rectTransform.sizeDelta = new Vector2(maxDescrPosition.y, questDescription.rectTransform.sizeDelta.y);

		}

		questDescription.text = q.DescriptionID ();
		rewardValue.text = "+" + q.rewardValue;

		// The quest is stored for GetReward, so Initialize must run before the reward button is
		// used.
		this.q = q;
	}

	public void GetReward(){
        string arrayCLEARQUESTS = PlayerPrefs.GetString("radiantToday");

        string[] arrCQ = arrayCLEARQUESTS.Split(char.Parse("*"));

        string cq = string.Empty;

        // Rebuilds the list without this quest's ID and adds "*" after every kept entry. For
        // example, "a*b" with questID "b" becomes "a*".
        foreach (string str in arrCQ)
        {
            if (str != q.questID)
            {
                cq += str + "*";
            }
        }

        PlayerPrefs.SetString("radiantToday", cq);

        // Gems fly out from the reward button's position, with q.rewardValue as the amount passed
        // in.
        FindObjectOfType<BaseManager>().GemsSpawn(FloatGemPREFAB, getRewardButton.GetComponent<RectTransform>().position, q.rewardValue);


        q.DeleteQuest ();
        Destroy (gameObject);
    }
}
