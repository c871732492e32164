/*
 * While the Text is enabled, adds one trailing dot to it every Interval seconds up to MaxDots,
 * then shows the plain text again.
 */
using UnityEngine;
using UnityEngine.UI;

public class NULoadingLabel : MonoBehaviour {

	Text text;

	int dots = 0;
	
	public float MaxDots = 3.0f;
	public float Interval = .33f;

	string original_value;

	float timer;

	// Use this for initialization
	void Start () {

		text = GetComponent<Text>();

		timer = Interval;
	
	}
	
	// Update is called once per frame
	void Update () {


		if(text.enabled)
		{
			if(timer > Interval)
			{

				timer = 0;

				// The base text is captured at the start of each cycle, so changes made while no
				// dots are shown are picked up.
				if(dots==0)
				{
					original_value = text.text;
				}

				// dots is an int compared with a float, so only a whole MaxDots ends the cycle;
				// with 3, the label shows one, two, three, then no dots.
				if(dots==MaxDots)
				{
					dots=0;
					text.text = original_value;
				}
				else
				{
					dots++;
				}

				text.text = original_value;
				for(int i = 0; i<dots; i++)
				{
					text.text+=".";
				}
	
			}
			else
			{
				timer+= Time.deltaTime;
			}

		}
	
	}
}
