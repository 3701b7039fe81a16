using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script for the parental gate prompt.
/// </summary>
public class ParentalGateScript : MonoBehaviour {

	/// <summary>
	/// The question text.
	/// </summary>
	public Text questiontxt;
	/// <summary>
	/// The wrong answer text.s
	/// </summary>
	public Text wronganstxt;

	/// <summary>
	/// The first number
	/// </summary>
	public static int a;
	/// <summary>
	/// The second number.
	/// </summary>
	public static int b;
	/// <summary>
	/// The total of the above two numbers
	/// </summary>
	public static int c;
	
	/// <summary>
	/// The noofdigits in the answer. can be 1 or 2.
	/// </summary>
	public static int noofdigits;
	/// <summary>
	/// The first digit.
	/// </summary>
	public static int digit1;
	/// <summary>
	/// second digit
	/// </summary>
	public static int digit2;

	/// <summary>
	/// first digit typed by user.
	/// </summary>
	public static int typedDigit1 = -1;
	/// <summary>
	/// typed second digit.
	/// </summary>
	public static int typedDigit2 = -1;
	/// <summary>
	/// flag to check if interstitial clicked
	/// </summary>
	public bool interstitialAdsClicked = false;
	/// <summary>
	/// Flag to check if banner clicked
	/// </summary>
	public bool bannerAdsClicked = false;
	/// <summary>
	/// reference to more apps button.
	/// </summary>
	public GameObject moreapps;

	/// <summary>
	/// Gets the response.
	/// </summary>
	/// <param name="response">Response.</param>
	public void getResponse(int response)
	{
		// Digits arrive one per call; -1 marks a slot not yet typed. The first digit is echoed in
		// the question.
		if(typedDigit1==-1)
		{
			typedDigit1 = response;
			questiontxt.text = "What is  "+a+" + "+b+" = "+typedDigit1+"_";
		}else if(typedDigit2==-1)
		{
			typedDigit2 = response;
		}

		//two digit answer
		if(noofdigits==2 && typedDigit2>=0)
		{
			if(typedDigit1==digit1 && typedDigit2==digit2)
			{
				wronganstxt.text = string.Empty;
				if(interstitialAdsClicked)
				{
                    XmlDownloaderUnityScript.instance.AdClickedOrCloseBtnClicked(true);
                    interstitialAdsClicked= false;
					moreapps.GetComponent<ButtonIconScript>().currentBtn.gameObject.SetActive(true);
				}else if(bannerAdsClicked)
				{
					bannerAdsClicked = false;
				}
				gameObject.SetActive(false);
			}else
			{
				wronganstxt.text = "Wrong Answer. Try Again.";
				questiontxt.text = "What is  "+a+" + "+b+" = ?";
				typedDigit1 = -1;
				typedDigit2 = -1;
			}
			//one digit answer 
		}else if(noofdigits==1 && typedDigit1>=0)
		{
			if(typedDigit1==digit1)
			{
				wronganstxt.text = string.Empty;
				if(interstitialAdsClicked)
				{
                    XmlDownloaderUnityScript.instance.AdClickedOrCloseBtnClicked(true);
					interstitialAdsClicked= false;
					moreapps.GetComponent<ButtonIconScript>().currentBtn.gameObject.SetActive(true);
				}else if(bannerAdsClicked)
				{
					bannerAdsClicked = false;
				}
				gameObject.SetActive(false);
			}else
			{
				wronganstxt.text = "Wrong Answer. Try Again.";
				questiontxt.text = "What is  "+a+" + "+b+" = ?";
				typedDigit1 = -1;
				typedDigit2 = -1;
			}
		}
		
	}

	/// <summary>
	/// Generate a new math question.
	/// </summary>
	public void Question()
	{
		// Range upper bounds are exclusive: a is 1–20, b is 1–10, so c is 2–30.
		a = Random.Range(1, 21);
		b = Random.Range(1, 11);
		c = a+b;
		if(c>9)
		{
			noofdigits = 2;
			// Example: c = 17 gives digit1 = 1, digit2 = 7; c = 8 gives one digit, 8.
			digit1 = c/10;
			digit2 = c%10;
		}else
		{
			noofdigits = 1;
			digit1 = c;
			digit2 = 0;
		}
		questiontxt.text = "What is  "+a+" + "+b+" = ?";
		wronganstxt.text = string.Empty;
		typedDigit1 = -1;
		typedDigit2 = -1;
		// A new question also clears which ad type opened the gate, so callers set that flag after
		// calling Question.
		interstitialAdsClicked= false;
		bannerAdsClicked = false;
	}

	/// <summary>
	/// Called when the user presses back.
	/// </summary>
	public void onBackBtn()
	{
		moreapps.GetComponent<ButtonIconScript>().currentBtn.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
