using UnityEngine;

/// <summary>
/// Script to move the camera left and right
/// </summary>
public class cameraScript : MonoBehaviour {
	
	public float speed = 10.0f;
	public bool MoveCamera = true;
	
	//left object position
	public Transform leftObj;
	
	//right object position
	public Transform rightobj;
	
	
	//max allowed position left
	private float maxAllowedDistLeft;
	//max allowed position right
	private float maxAllowedDistRight;
	
	//Last touch position for mouse
	private Vector3 lastTouch;
	//lasttouch position for touchscreen
	private Vector2 lastTouchDevice;
	

	// Use this for initialization
	void Start () 
	{
		// Size / 0.5 * 100 is the view height in pixels at 100 units per pixel; e.g. size 5 gives
		// 1000.
		float cameraHeight = GetComponent<Camera>().orthographicSize /  0.5f * 100;
		float cameraWidth = GetComponent<Camera>().aspect * cameraHeight;
		// Half the view width in world units; aspect 1.6, size 5 gives 1600/100/2 = 8.
		float borderDist = cameraWidth / 100 / 2;
		// The camera centre stops half a view inside each marker, so the view edge meets it; with
		// markers at 0 and 40 and border 8, x stays in 8–32.
		maxAllowedDistRight = rightobj.position.x - borderDist;
		maxAllowedDistLeft = borderDist + leftObj.position.x;

		Debug.Log(maxAllowedDistRight+" and left "+maxAllowedDistLeft);
	}
	
	void Update()
	{
		//can move camera
		if(MoveCamera)
		{
			//If camera position reaches the max allowed position, fix the camera to that position
			if(transform.position.x>maxAllowedDistRight )
			{
				transform.position=new Vector3(maxAllowedDistRight,transform.position.y,transform.position.z);
				
			}
			
			
			//If camera position reaches the max lowest allowed position, fix the camera to that position
			if(transform.position.x<maxAllowedDistLeft)
			{
				transform.position=new Vector3(maxAllowedDistLeft,transform.position.y,transform.position.z);
				
			}
			//touch detected, enable swipe
			if(Input.touchCount>0)
			{	
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					lastTouchDevice = Input.GetTouch(0).position;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved) 
				{
					// Delta is old minus new, so dragging left moves the camera right, as if
					// pulling the scene.
					Vector2 touchDeltaPosition = lastTouchDevice - Input.GetTouch(0).position;
					float x= touchDeltaPosition.x * speed;
					if(x>0)
					{
						//moves right
						if(transform.position.x<maxAllowedDistRight)
						{
							// Speed 10 with /1000 means a 100-pixel drag moves one world unit.
							transform.Translate( x / 1000 , 0, 0);
						}
						
					}else{
						//moves left
						if(transform.position.x>maxAllowedDistLeft)
						{
							transform.Translate( x / 1000 , 0, 0);
						}
						
					}
					
				}
				// Updated every frame so the next delta is only this step's motion.
				lastTouchDevice = Input.GetTouch(0).position;
			}else			//dragging detected
			{
				//last mouse position not set, so set it
				if(Input.GetMouseButtonDown(0))
				{
					lastTouch = Input.mousePosition;
				}
				
				if(Input.GetMouseButton(0))
				{
					Vector3 pos = lastTouch -Input.mousePosition;
					float x = pos.x * speed;
					Debug.Log("pos "+transform.position.x+"right "+rightobj.position.x);
					//move the camera accordingly
					if(x>0)
					{
						//moves right
						if(transform.position.x<maxAllowedDistRight)
						{
							transform.Translate( x / 1000 , 0, 0);
						}
						
					}else{
						//moves left
						if(transform.position.x>maxAllowedDistLeft)
						{
							transform.Translate( x / 1000 , 0, 0);
						}
						
					}
					lastTouch = Input.mousePosition;
				}
				
			}
			
			
		}
	}
}
