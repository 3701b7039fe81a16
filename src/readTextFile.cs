using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using System.IO;
using UnityEngine.UI;
using UnityEngine;

/* Attach this script to a GameObject with an AudioSource to show timed lyrics from a text file in your StreamingAssets folder.
Don't forget to put your txt file in the StreamingAssets folder to use this example. */

public class readTextFile : MonoBehaviour
{
    private string filePath;
	public string fileName =string.Empty  ; // name of the file. save the text file in StreamingAssets folder 
    private string[] resultArray;   //array to save all the lines read from the text file
    private string[] timeArray; // array to save the time from which a line should be displayed
    private string[] textArray; //array to save all the text (lyrics) that should be displayed according to the time
    private int indexCount; //an integer to index through the array of text
    private bool fetchedFile;  //wether the lines are read from text file
    /// <summary>
    /// One cached instance is reused each tick to avoid allocating a new wait.
    /// </summary>
    private WaitForSeconds waitingTime= new WaitForSeconds(0.2f); // this allows us to re-check at an interval of (0.2) 
    private bool keepReading= true; // keeps checking the current seconds of the song and keeps updating the tyext if required
	
	public Text lyricsText_NewText;

	private AudioSource myAudioSource;

// Use this for initialization
	void Start()
    {    
			
		StartCoroutine(startMethod());		
        
    }
	
	
	/*
	 * this method will be executed first .This method will define the name and the load path of the text file and then starts reading it
	 */
	IEnumerator startMethod()
	{
		// filePath is built here, after this one second delay, and readFile uses it at once.
		yield return new WaitForSeconds(1);
		
			filePath =Path.Combine(Application.streamingAssetsPath, fileName);		
		
		Debug.Log(" filePath : "+filePath);	

		StartCoroutine(readFile()); // start read the Text File 
		
		myAudioSource = this.GetComponent<AudioSource>(); // Get the audioSource for Song Sync 
		
		PlayTheSongAndDisplayTheText(); // this method will restart everything XD and start playing the song and display text as required
	}
	
	/*
	 * This method first stops playing the song and then restarts everything . Play the song , start showing the text , syncronise the text with the timing and length of the song
	 */
	void PlayTheSongAndDisplayTheText()
	{
		myAudioSource.Stop(); // stop playing the song 
		indexCount=0;
		keepReading=true;
		
		StopCoroutine( ShowTxt()); // Stop the text from displaying 
		StartCoroutine(ShowTxt()); // start displaying the text 
		
		
		myAudioSource.Play(); // start playing the song 
		
	}

	/*
	 * This method synchronise the song with the arrival of text
	 */
	
	IEnumerator ShowTxt()
	{
		Debug.Log("Srtatting to show");
		
		while(keepReading) // will keep checking wether the song has ended . This fetches the song time and synchronise it with the text
		
		{   

			// readFile may still be loading when playback starts, so parsing of timeArray must
			// wait for fetchedFile.
			while(!fetchedFile) // starts the text only if the file is read
			{
				yield return null; // this will return back and will wait untill it reads the text File
			}			
			// A cue is shown only while another cue follows it, so the last line of the file is
			// never displayed; its start time acts as the end of the song for the branch below.
			if(myAudioSource.time>= float.Parse(timeArray[indexCount]) && indexCount <timeArray.Length-1) // syncs the text with the audio .Is fetched back every 0.2 seconds
			{
				lyricsText_NewText.text=textArray[indexCount];
				
				indexCount++;
			}
			else if( indexCount>0 && myAudioSource.time< float.Parse(timeArray[timeArray.Length-1])) // the current song time is more than the current text but less than the total musics ending time , so keep displaying the current text . this avoids sudden vanishing of the text between the lines
			{
				lyricsText_NewText.text=textArray[indexCount-1];	
			}
			else // song has ended
			{
				keepReading=false; // stop checking wether the song has ended
				// Invoke looks the method up by name, so renaming PlayTheSongAndDisplayTheText
				// breaks the restart silently.
				Invoke("PlayTheSongAndDisplayTheText",1);// restart everything or keep playing . 
				Debug.Log("The end");
				yield return null;
			}
			
			yield return waitingTime; // check the current time in every 0.2 seconds
		}
		
	}	
		/*
		 * this method Reads the required Text File It checks for Android or IOS and read the Text File accordingly
		 */
	
		IEnumerator readFile()
		{	
			Debug.Log("inside readFile");
			
			// Paths holding a scheme, as on Android, cannot be read with File and go through WWW
			// instead.
			if(filePath.Contains("://"))	 // CHECK FOR ANDROID . from :// 
			{ 
			 Debug.Log("android www");
			
			 WWW www = new WWW(filePath);  // use WWW to read the file
			 yield return www;
			 
			 string result = www.text;
				
				char separator ='\n';
				
				// Splitting only on newline keeps any carriage return at the end of each lyric. The
				// newlines that end the file are dropped first, so no empty line follows the last lyric.
				resultArray =result.TrimEnd(separator).Split(separator); // separate all the line read from the text File 
				// Reads all lines of the text file and saves it in an array .Separate line with '\n' character				
				
				intializeObjects(); // do the required initializations 
			}
			else // IOS read the file
			{
				Debug.Log("ios read file");
				resultArray = File.ReadAllLines( filePath ); 
				
				yield return null;				
				intializeObjects();	
				
			}
			
			
		}
	
	/*
	 * This method processes the text read from the Text File and extracts the time and corresponding text and save no seperate arrays .
	 * Sample 00:12.3 << time , Hi|<<TextToDisplay
	 * 
	 */
	void processText()
	{
		for(int j = 0;j<resultArray.Length;j++) // go trough each line of TextFile
		{

			// Each line must hold exactly seven characters of time, minutes:seconds, then three
			// characters before the lyric, as in "00:12.3 | Hi"; the lyric begins at character 10.
			// The time is kept in seconds. A shorter line throws here.
			timeArray[j] =(int.Parse(resultArray[j].Substring(0,2))*60+float.Parse(resultArray[j].Substring(3,4))).ToString(); // extract and save into corresponding array
			textArray[j] =resultArray[j].Substring(10,(resultArray[j].Length-10)); // extract and save into corresponding array
			
		}
	}
	
	/*
	 * This method declares the array and start the processing
	 */
	
	void intializeObjects() 
	{
			// The flag is raised before the arrays exist, but no frame passes until processText
			// returns, so ShowTxt never sees them unfilled.
			fetchedFile =true;
			timeArray =new string[resultArray.Length]; // array for storing Time
			textArray =new string[resultArray.Length]; // array for storing corresponding Text
			
			processText(); // start the processing the text 
	}
	
		
		
}
