/*
 * Records player positions during play and writes them to a text file when the component is
 * disabled. It can also render them as a colored heat texture. While the game and level are both
 * playing, Update stores each player's root position every sampleInterval seconds and grows bounds
 * around all samples. OnDisable writes one line per sample, in the form "id: position interval",
 * into a Heatmaps folder next to the data folder. DisplayHeatmap splats each sample through a
 * cone-shaped mask onto a resolution×resolution grid that spans the padded bounds, scales the grid
 * by the average heat, and shows the result on a child SpriteRenderer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// Makes a heatmap and save it as a file.
/// (currently for players)
/// </summary>
public class Heatmap : MonoBehaviour
{
	struct PositionSample
	{
		public int PlayerID;
		public Vector2 position;
		public float interval;
	}

	public float sampleInterval;
	public float clipingPercentage;
	public int MaskSize;
	public int resolution;

	List<PositionSample> positionSamples = new List<PositionSample>();
	float averageValue;
	float lastSampleTime;
	bool boundsSet;
	Bounds bounds;
	public float minSaveTime;
	static float[,] Mask;

	public bool record = true;

	/// <summary>
	/// This is cached in Update because OnDisable uses it for the minimum-time check and for the
	/// file name.
	/// </summary>
	float realtimeSinceStartup;

	Texture2D texture;

	static Color[] heatmapColors = new Color[] { Color.blue, Color.green, new Color(1, 1, 0, 1), Color.red };

	void Awake()
	{
		lastSampleTime = Time.time;
	}

	void OnDisable()
	{
		// Nothing is written if there are no samples or if less real time than minSaveTime seconds
		// has passed.
		if(positionSamples.Count == 0 || minSaveTime > realtimeSinceStartup)
		{
			return;
		}

		StringBuilder resultStrBuilder = new StringBuilder();
		for(int i = 0, iLength = positionSamples.Count; i < iLength; i++)
		{
			resultStrBuilder.Append(positionSamples[i].PlayerID + ": ");
			resultStrBuilder.Append(positionSamples[i].position + " ");
			resultStrBuilder.Append(positionSamples[i].interval);
			resultStrBuilder.AppendLine();
		}

		string path = Directory.GetParent(Application.dataPath).ToString();
		path = Path.Combine(path, "Heatmaps");

		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// The directory is checked again because creating it may not have succeeded.
		if(!Directory.Exists(path))
		{
			Debug.LogWarning("Directory not created");
			return;
		}

		string date = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm");
		// Example: 95.7 s since startup gives the name ending " Heatmap 95s.hmp".
		string nameEnd =  " Heatmap " + ((int)realtimeSinceStartup) + "s.hmp";

		path = Path.Combine(path, date + nameEnd);

		File.WriteAllText(path, resultStrBuilder.ToString());
	}

	/// <summary>
	/// While recording, takes one sample per player of the running level every sampleInterval.
	/// </summary>
	void Update()
	{
		realtimeSinceStartup = Time.realtimeSinceStartup;
		if (!record || Time.time < lastSampleTime + sampleInterval || Game.State != EGameState.Play || Game.References.PlayState.Level.State != LevelState.Playing)
		{
			return;
		}
		lastSampleTime = Time.time;

		PlayerInstanceList players = Game.References.PlayState.Level.Objects.Entities.PlayerInstances;
		for (int i = 0; i < players.Count; i++)
		{
			Vector2 position = players.PlayerInstances[i].Player.Root.position;
			positionSamples.Add(new PositionSample { PlayerID = players.IDs[i], position = position, interval = sampleInterval });
			// The first sample seeds zero-size bounds at its own position, so the bounds do not
			// also include the default origin.
			if (!boundsSet)
			{
				bounds = new Bounds(position, Vector3.zero);
				boundsSet = true;
			}
			bounds.Encapsulate(position);
		}
	}

	void DisplayHeatmap()
	{
		//calculate heat for each pixel
		int maskLength = MaskSize * 2 + 1;

		Mask = new float[maskLength, maskLength];
		// Mask weight is MaskSize minus the distance from the center, floored at 0. Example for
		// MaskSize 2: the center is 2, (1,0) is 1, (1,1) is about 0.59, and (2,0) and the corners
		// are 0.
		float maxValue = new Vector2(MaskSize, 0).magnitude;

		for (int i = -MaskSize; i <= MaskSize; ++i)
		{
			for (int j = -MaskSize; j <= MaskSize; ++j)
			{
				float weight = new Vector2(i, j).magnitude;
				weight *= -1;
				weight += maxValue;

				if (weight < 0)
					weight = 0;

				Mask[i + MaskSize, j + MaskSize] = weight;
			}
		}

		float[] values = new float[resolution * resolution];
		float totalValue = 0;
		int count = 0;
		int positionCount = positionSamples.Count;

		Bounds heatBounds = bounds;
		// Expand grows the size by 1.5 on each axis, which is 0.75 on each side, so edge samples
		// are not drawn right at the border.
		heatBounds.Expand(new Vector3(1.5f, 1.5f, 1.5f));

		for (int i = 0; i < positionCount; i++)
		{
			float u = Mathf.InverseLerp(heatBounds.center.x - heatBounds.extents.x, heatBounds.center.x + heatBounds.extents.x, positionSamples[i].position.x);
			u = Mathf.Clamp01(u);
			// Example: with resolution 100 and u 0.5, x is floor(49.5), which is 49.
			int x = Mathf.FloorToInt(u * (resolution - 1));

			float v = Mathf.InverseLerp(heatBounds.center.y - heatBounds.extents.y, heatBounds.center.y + heatBounds.extents.y, positionSamples[i].position.y);
			v = Mathf.Clamp01(v);
			int y = Mathf.FloorToInt(v * (resolution - 1));

			for (int i2 = -MaskSize; i2 <= MaskSize; i2++)
			{
				int newI = x + i2;

				if (newI < 0 || newI >= resolution) continue;

				for (int j2 = -MaskSize; j2 <= MaskSize; j2++)
				{
					int newJ = y + j2;

					if (newJ < 0 || newJ >= resolution) continue;

					int pixelIndex = newI + newJ * resolution;

					// Count tracks the pixels touched, which serves as the divisor for the
					// average.
					if (values[pixelIndex] == 0)
						count++;

					float weightedInterval = positionSamples[i].interval;

					weightedInterval *= Mask[i2 + MaskSize, j2 + MaskSize];

					values[pixelIndex] += weightedInterval;
					// The total adds the unweighted interval for every in-range mask cell, while
					// the pixel itself receives the weighted value.
					totalValue += positionSamples[i].interval;
				}
			}
		}

		averageValue = totalValue / count;

		// Pixels at or above this value saturate to red. Example: an average of 0.4 with
		// clipingPercentage 0.5 gives a clip of 0.4, so a value of 0.2 maps to 0.5.
		float clipValue = averageValue * 2 * clipingPercentage;

		texture = new Texture2D(resolution, resolution);

		for (int x = 0; x < resolution; x++)
		{
			for (int y = 0; y < resolution; y++)
			{
				float value = values[x + y * resolution];
				value /= clipValue;
				value = Mathf.Clamp01(value);
				Color color = GetHeatMapColor(value);
				texture.SetPixel(x, y, color);
			}
		}

		texture.Apply();
		Sprite sprite = Sprite.Create(texture, Rect.MinMaxRect(0, 0, resolution, resolution), new Vector2(0.5f, 0.5f));
		transform.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
	}

	private Color GetHeatMapColor(float value)
	{
		int id1, id2; float blend = 0;

		if (value <= 0) { id1 = id2 = 0; }
		else if (value >= 1) { id1 = id2 = heatmapColors.Length - 1; }
		else
		{
			// Example: value 0.5 times 3 gives 1.5, which blends halfway from green (index 1) to
			// yellow (index 2).
			value *= (heatmapColors.Length - 1);
			id1 = Mathf.FloorToInt(value);
			id2 = id1 + 1;
			blend = value - id1;
		}

		return (heatmapColors[id2] - heatmapColors[id1]) * blend + heatmapColors[id1];
	}
}
