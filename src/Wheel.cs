/*
 * Animates a slot-machine style reel of ten pooled head sprites, each CARD_LENGTH wide, on a loop
 * of WHEEL_LENGTH. StartRolling sets a roll length and result, then Update steps the states: a
 * wind-up in STATE_PRE, constant speed in STATE_RUNNING, deceleration with overshoot and
 * spring-back in STATE_REVERSE, and STATE_DONE once snapped to a card boundary. Near the end of
 * the run the card computed from the stopping position gets the result icon. Each frame the five
 * visible cards are placed, scaled and faded from current_pos.
 */
using UnityEngine;
using System.Collections;
using System;

public class Wheel : MonoBehaviour {
	public const int STATE_NONE = 0;
	public const int STATE_PRE = 1;
	public const int STATE_RUNNING = 2;
	public const int STATE_REVERSE = 3;
	public const int STATE_DONE = 4;
	public const int CARD_LENGTH = 180;
	private const int WHEEL_LENGTH = 1800; // CARD_LENGTH * COUNT_OF_CARD;
	
	public float roll_length = 0.0f;
	private float current_pos = 0.0f;
	private float speed = 0.0f;
	private float pre_speed = 0.0f;
	private float offset_x = 0.0f;
	private float relative_x = 0.0f;
	private float speed_accel = 0.0f;
	public GameObject  headPrefab;
	private int slot_result = 0;
	private bool is_re_reverse = false;
	/// <summary>
	/// Icon number per slot, 0 to 6 from Awake; slot k is drawn by sprite_arr[k].
	/// </summary>
	private int[] slot_icons = new int[10];
	private UISprite[] sprite_arr = new UISprite[10];
	private int state = -1;

	/// <summary>
	/// Inactive card objects that RemoveChild returns and AllocSprite reuses, oldest first.
	/// </summary>
	private System.Collections.ArrayList spritePool = new System.Collections.ArrayList();

	private void AddChild(UISprite sprite)
	{
		if (sprite != null)
		{
			GameObject spriteObject = sprite.gameObject;
			spriteObject.transform.parent = transform;
			// Parked off-screen until the next Update positions it.
			spriteObject.transform.localPosition = new Vector3(-1000, -1000, 0);
			spriteObject.transform.rotation = Quaternion.identity;
			spriteObject.transform.localScale = Vector3.one;
			spriteObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Reuses a pooled object or instantiates headPrefab, names its child head sprite head plus the
	/// icon index, and returns the root's UISprite.
	/// </summary>
	private UISprite AllocSprite(int index)
	{
		GameObject spriteObject = null;
		if (spritePool.Count <= 0)
		{
			spriteObject = (GameObject)UnityEngine.Object.Instantiate(headPrefab);
		}
		else
		{
			spriteObject = (GameObject)spritePool[0];
			spritePool.RemoveAt(0);
		}

		UISprite headSprite = spriteObject.transform.Find("head").GetComponent<UISprite>();
		headSprite.spriteName = "head" + index;
		headSprite.MakePixelPerfect();
		return spriteObject.GetComponent<UISprite>();
	}

	public void Awake()
	{
		state = STATE_NONE;
		current_pos = 0;

		Clear();
		
		relative_x = CARD_LENGTH;
		for (int i = 0; i < 10; i++)
		{
			// Icons 0 to 6; a repeat of the previous slot is shifted by two, so 3 after 3 becomes
			// 5 and neighbours differ.
			slot_icons[i] = Mathf.FloorToInt(UnityEngine.Random.value * 7.0f);
			if (i > 0 && slot_icons[i] == slot_icons [i - 1])
			{
				slot_icons [i] = (slot_icons[i] + 2) % 7;
			}

			UISprite sprite;
			sprite_arr[i] = sprite = AllocSprite(slot_icons[i]);
			AddChild(sprite);
		}
		LogUtils.w("wheel awake:");
	}
	
	/// <summary>
	/// Wraps only once into 0..WHEEL_LENGTH, so a single step must be shorter than a full loop.
	/// </summary>
	private void ChangePos(float diff)
	{
		current_pos += diff;
		if (current_pos < 0)
			current_pos += WHEEL_LENGTH;
		if (current_pos > WHEEL_LENGTH)
			current_pos -= WHEEL_LENGTH;
	}
	
	private void Clear()
	{
		for (int i = 0; i < sprite_arr.Length; i++)
		{
			if (sprite_arr[i] != null)
			{
				RemoveChild(sprite_arr[i]);
				sprite_arr[i] = null;
			}
		}
	}
	
	public int GetState()
	{
		return state;
	}
	
	private void RemoveChild(UISprite sprite)
	{
		if (sprite != null)
		{
			sprite.gameObject.SetActiveRecursively(false);
			spritePool.Add(sprite.gameObject);
		}
	}

	public void setCurrentShowIcon(int slot_result)
	{
		// At position 0, slot 1 sits at x = 180 - 180 = 0, so this icon is centred.
		current_pos = 0.0f;
		RemoveChild(sprite_arr[1]);
		UISprite sprite;
		sprite_arr[1] = sprite = AllocSprite(slot_result);
		AddChild(sprite);
	}

	public void SetResult(int result)
	{
		slot_result = result;
		// Leaves three cards plus the offset into the current card to roll; state is not changed.
		roll_length = current_pos % CARD_LENGTH + (3 * CARD_LENGTH);
	}
	
	public void StartRolling(float length, int result, int state_init)
	{
		slot_result = result;
		state = state_init;
		roll_length = length;
		speed_accel = 500f;
		// Running speed is -750 per second; pre_speed starts between -562.5 and -937.5, and with
		// ChangePos(-delta) it first moves the reel the opposite way.
		speed = -speed_accel * 3f / 2;
		pre_speed = (UnityEngine.Random.value * 2f + 3f) * speed / 4;
	}
	
	private void Update()
	{
		float time = Time.deltaTime;
		if (state == STATE_PRE)
		{
			// pre_speed rises by 750 per second, so the reel winds back, reverses, and hands over
			// to STATE_RUNNING at 750, matching the running speed.
			if (pre_speed < -speed)
			{
				float delta = time * pre_speed;
				ChangePos(-delta);
				roll_length -= delta;
				pre_speed -= time * speed;
			}
			else
			{
				state = STATE_RUNNING;
			}
		}
		else if (state == STATE_RUNNING)
		{
			float delta = time * speed;
			ChangePos(delta);
			roll_length += delta;
			// With 540 left, the slot computed from the stop position current_pos - roll_length,
			// plus one and wrapped into 0..9, gets the result icon.
			if (roll_length <= 3 * CARD_LENGTH)
			{
				state = STATE_REVERSE;
				is_re_reverse = false;
				UISprite sprite;
				int k = (int)(current_pos - roll_length + WHEEL_LENGTH + 2) / CARD_LENGTH;
				k = ((k + 1) % 10 + 10) % 10;
				slot_icons[k] = slot_result;
				RemoveChild(sprite_arr[k]);
				sprite_arr[k] = sprite = AllocSprite(slot_result);
				AddChild(sprite);
			}
		}
		else if (state == STATE_REVERSE)
		{
			// Decelerating from -750 at 500 per second covers 562.5 before stopping, so from about
			// 540 left it overshoots roughly 22.5, then comes back.
			speed += time * speed_accel;
			float delta = time * speed;
			ChangePos(delta);
			roll_length += delta;
			
			if (!is_re_reverse && delta > 0)
			{
				is_re_reverse = true;
			}
			
			if (roll_length < 0)
			{
				is_re_reverse = true;
			}
			
			// Once past the target and back, the last step is undone and current_pos is truncated
			// to a card boundary.
			if (is_re_reverse && roll_length > 0)
			{
				ChangePos(-delta);
				roll_length -= delta;
				current_pos = (int)((current_pos - roll_length + 2) / CARD_LENGTH) * CARD_LENGTH;
				state = STATE_DONE;
			}
		}
		
		ChangePos(0);
		// i is the card at current_pos and offset_x the distance into it; only j 0 to 4 are shown.
		int i = (int)current_pos / CARD_LENGTH;
		offset_x = current_pos - i * CARD_LENGTH;
		for (int j = 0; j < 10; j++)
		{
			int k = ((j + i) % 10 + 10) % 10;
			if (sprite_arr[k] != null)
			{
				if (j > 4)
				{
					sprite_arr[k].gameObject.SetActiveRecursively(false);
				}
				else
				{
					// relative_x is 180, so j=1 sits at offset_x. Scale runs from 1.0 at x 0 down
					// to 0.8 beyond 180, and alpha reaches 0 at 300; at x 90, scale is 0.9 and
					// alpha 0.7.
					float x = relative_x + offset_x - j * CARD_LENGTH;
					float s = (Mathf.Clamp((CARD_LENGTH - Mathf.Abs(x)) * (1 - 0.8f) / CARD_LENGTH, 0, 1 - 0.8f) + 0.8f);
					sprite_arr[k].gameObject.SetActiveRecursively(true);
					sprite_arr[k].transform.localPosition = new Vector3(x, 0, 0);
					sprite_arr[k].alpha = Mathf.Clamp01(1 - Mathf.Abs(x) / 300);
					sprite_arr[k].transform.localScale = new Vector3(s, s, 1);
				}
			}
		}
	}
}
