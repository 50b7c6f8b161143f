/*
 * Drives the gameplay HUD: UpdateGameplay rewrites score, health, honey, bee and armor labels from
 * the values passed in, while the pulse, shake and glow methods play short LeanTween scale and
 * colour effects on those labels. The two message labels carry wave and game-over text and the
 * intro hints, which On_Gameplay clears and then schedules as five coroutines that each fade a
 * message in, hold it and fade it out.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UI_Main : TM_UI_Base
{
	public TextMeshProUGUI txt_score;
	public TextMeshProUGUI txt_health;		
	public TextMeshProUGUI txt_honey;		
	public TextMeshProUGUI txt_slavecount;	
	public TextMeshProUGUI txt_armor;
	public Image img_armor;

	//---THESE are for pssing / wave messaging
	public TextMeshProUGUI txt_label_big;   //pass/wave start/wave_cleared
	public TextMeshProUGUI txt_label_small; //seconds, time remain(comes from txt_timecountdown)


	public void UpdateGameplay(int iScore, float fHoney, int iBearHealth, int iArmor, int iSlaveCount, int iSlaveMax)
	{
		if (GameManager.GetGame ().GameState == EGameState.gameplay)
		{
			// With no bees the score shows as blocked in grey; one bee gives plain score, and each
			// extra bee adds 20 percent.
			if (iSlaveCount == 0)
			{
				txt_score.color = Color.grey;
				txt_score.text = "SCORING BLOCKED" + "\n" + iScore;
			}
			else
			{
				txt_score.color = Color.white;

				if (iSlaveCount == 1)
					txt_score.text = "SCORE" + "\n" + iScore;
				else
				{
					// For example 3 bees gives (3 - 1) * 20 = 40, shown as SCORE + 40%.
					int percent = (iSlaveCount - 1) * 20;
					txt_score.text = "SCORE + " + percent + "%" + "\n" + iScore;
				}
			}
		}
		else
			txt_score.text = "SCORE" + "\n" + iScore;

		txt_health.text = "HEALTH" + "\n" + iBearHealth;
		// The cast truncates, so 12.9 honey shows as 12.
		txt_honey.text = "HONEY: " + (int) fHoney;

		// A maximum of zero or less hides the counter; otherwise it turns red while no bees are
		// held.
		if (iSlaveMax > 0)
		{
			txt_slavecount.text = "BEES FARMED: " + iSlaveCount + "/" + iSlaveMax;
			txt_slavecount.color = iSlaveCount > 0 ? Color.white : Color.red;
		}
		else
			txt_slavecount.text = string.Empty;


		// ShakeHealthOnDamage reads img_armor.enabled set here to pick its effect.
		if (iArmor > 0)
		{
			txt_armor.text = "ARMOR" + "\n" + iArmor;
			img_armor.enabled = true;
		}
		else
		{
			img_armor.enabled = false;
			txt_armor.text = string.Empty;
		}


		//variable color ouch! effect
		if (iBearHealth <= 25)
		{
			float size = 0.25f;
			txt_health.color = Color.Lerp(Color.red, Color.magenta, Mathf.PingPong(Time.realtimeSinceStartup, size) / size);
		}
	}

	public void On_Gameplay()
	{
		txt_label_big.text = string.Empty;
		txt_label_small.text = string.Empty;
		DisplayIntroMessages();
	}

	public void On_WaveBegin(string strBigText, string strSmallText)
	{
		txt_label_big.text = strBigText;
		txt_label_small.text = strSmallText;
	}

	public void On_GameOver()
	{
		txt_label_big.text = "GAME OVER";
		txt_label_small.text = "[witty words]";
	}




	/// <summary>
	/// Cancelling first makes the pop restart from 1.3 scale instead of stacking on a running
	/// tween.
	/// </summary>
	public void PulseHoneyText()
	{
		if (LeanTween.isTweening(txt_honey.rectTransform))
		{
			LeanTween.cancel(txt_honey.rectTransform);
		}

		txt_honey.rectTransform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		LeanTween.scale(txt_honey.rectTransform, new Vector3(1f, 1f, 1f), 0.3f).setEaseInOutBack();

		//yellow flash
		LeanTween.value(txt_honey.gameObject, c => {
			txt_honey.color = c;
		}, Color.yellow, Color.white, 0.4f).setEaseInOutBack();
	}


	/// <summary>
	/// Cancels tweens on both labels, then with armor shown shakes health and armor (armor at four
	/// times the rate) and flashes armor red; without armor only health shakes, at rate 16.
	/// </summary>
	public void ShakeHealthOnDamage()
	{

		if (LeanTween.isTweening(txt_health.rectTransform))
		{
			LeanTween.cancel(txt_health.rectTransform);
		}
		if (LeanTween.isTweening(txt_armor.rectTransform))
		{
			LeanTween.cancel(txt_armor.rectTransform);
		}


		 //red color flash
		if (img_armor.enabled)
		{
			float shakeAmount = 1f;
			float shakeRate = 4f;

			StartCoroutine(TM_Utilities.ShakeGraphicObject(shakeAmount, shakeRate, txt_health.rectTransform));
			StartCoroutine(TM_Utilities.ShakeGraphicObject(shakeAmount, shakeRate * 4, txt_armor.rectTransform));

			LeanTween.value(txt_armor.gameObject, c => {
				txt_armor.color = c;
			}, Color.red, Color.white, 1f).setEaseInOutBack();
		}
		else
			StartCoroutine(TM_Utilities.ShakeGraphicObject(1f, 16f, txt_health.rectTransform));


		// Health flashes red back to white in either case.
		LeanTween.value(txt_health.gameObject, c => {
			txt_health.color = c;
		}, Color.red, Color.white, 1f).setEaseInOutBack();


	}


	public void GlowHealthOnHeal()
	{
		if (LeanTween.isTweening(txt_health.rectTransform))
		{
			LeanTween.cancel(txt_health.rectTransform);
		}

		//green color flash
		LeanTween.value(txt_health.gameObject, c => {
			txt_health.color = c;
		}, Color.green, Color.white, 1f).setEaseInOutBack();

	}

	public void GlowArmorOnHeal()
	{
		if (LeanTween.isTweening(txt_armor.rectTransform))
		{
			LeanTween.cancel(txt_armor.rectTransform);
		}

		//green color flash
		LeanTween.value(txt_armor.gameObject, c => {
			txt_armor.color = c;
		}, Color.green, Color.white, 1f).setEaseInOutBack();
	}

	/// <summary>
	/// Delays and hold times are in seconds; each fade adds 0.75 s, so the first hint ends near
	/// 6.75 s, before the second starts at 8.
	/// </summary>
	public void DisplayIntroMessages()
	{
		StartCoroutine(DisplayMessageWithFade("Collect Bees to 'gather' and 'gently massage' them for tears of Honey.", 0, 6));
		StartCoroutine(DisplayMessageWithFade("ROAR at them for MOAR Honey, oh and also shoot incoming monsters.", 8, 8));
		StartCoroutine(DisplayMessageWithFade("Your lazy bee 'friends' will eventually 'die'. GO OUT AND COLLECT MORE.", 18, 8));
		StartCoroutine(DisplayMessageWithFade("You want that Big Bear Score? You can't get points without farming bees. Explore to the edges for the best stuff!", 30, 12));
		StartCoroutine(DisplayMessageWithFade("<-- 5 STAR THEME -->\nThe more honey you have the harder the game gets.\n<-- 5 STAR THEME -->", 50, 12));
	}
	
	/// <summary>
	/// Fades in over 0.5 s and out over 0.25 s using scaled time, so a zero time scale stalls it.
	/// </summary>
	private IEnumerator DisplayMessageWithFade(string strMessage, float fFirstWait, float fDisplayFor)
	{
		yield return new WaitForSeconds(fFirstWait);

		txt_label_small.text = strMessage;
		txt_label_small.color = Color.clear;

		float time = 0;
		float goal = 0.5f;
		while (time < goal)
		{
			txt_label_small.color = Color.Lerp(Color.clear, Color.white, time / goal);
			time += Time.deltaTime;
			yield return null;
		}

		// The loop stops short of full alpha, so the end colour is set exactly.
		txt_label_small.color = Color.white;

		yield return new WaitForSeconds(fDisplayFor);

		time = 0;
		goal = 0.25f;
		while (time < goal)
		{
			txt_label_small.color = Color.Lerp(Color.white, Color.clear, time / goal);
			time += Time.deltaTime;
			yield return null;
		}

		// Leaves the label fully transparent whatever the last frame's step.
		txt_label_small.color = Color.clear;
		
	}




}
