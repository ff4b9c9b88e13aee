/*
 * A row that shows a key and its value. When the object has a Button, a click raises Clicked with
 * the row itself, so the owner can read Data.
 */
using UnityEngine;
using UnityEngine.UI;
using Evlanix.StoryBuilder;
using System;
using Selnetor;

public class CustomPropertyPageDisplayItem : MonoBehaviour
{
	public Text KeyText;
	public Text ValueText;

	public Action<CustomPropertyPageDisplayItem> Clicked { get; set; }

	public KeyVal Data { get; private set; }

	/// <summary>
	/// Works without Init. Value is shown through ToString.
	/// </summary>
	public void Bind(KeyVal data)
	{
		Data = data;
		KeyText.text = data.Key;
		ValueText.text = data.Value.ToString();
	}

	SelnetorUI View;

	bool hasInitialized = false;

	void Start()
	{
		Init();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Init()
	{
		if (hasInitialized)
		{
			return;
		}
		hasInitialized = true;

		View = new SelnetorUI(this);
		// Without a Button component, Clicked is never raised from here.
		var btn = GetComponent<Button>();
		if (btn != null)
		{
			btn.onClick.AddListener(() =>
			{
				if (Clicked != null)
				{
					Clicked(this);
				}
			});
		}
	}
}
