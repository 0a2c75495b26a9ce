using UnityEngine;

public class BillBoard : MonoBehaviour 
{

	public BillBoard()
	{
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Copies the camera's rotation rather than looking at it, keeping signs parallel to the
        // view; needs a MainCamera-tagged camera.
        transform.rotation = Camera.main.transform.rotation;
	}
}
