/*
 * Each frame, ranks the live ships by score and lays out a fixed set of leaderboard rows in that
 * order. Start records each row's anchored position as a slot, plus one slot for the player's row.
 * It also allocates one info entry per AI ship and one for the player. Update copies live ships
 * into those entries, sorts them, and fills standard rows and the player row into successive
 * slots. It then writes each live ship's rank back to the ship.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Leaderboard : MonoBehaviour
{
	private class ShipInfo
	{
		public int index;
		public int value;

		public ShipInfo(int index, int value)
		{
			this.index = index;
			this.value = value;
		}

		public void SetData(int index, int value)
		{
			this.index = index;
			this.value = value;
		}

		public void Reset()
		{
			this.index = -1;
			this.value = 0;
		}
	}

	private List<ShipInfo> m_ShipInfos;
	public LeaderboardItem[] StandartLeaderboardItems;
	public LeaderboardItem PlayerLeaderboardItem;

	private Vector2[] m_Positions;

	private void Start()
	{
		// There is one slot more than there are standard rows, so the player row always has a
		// position even when it ranks below all of them.
		m_Positions = new Vector2[StandartLeaderboardItems.Length + 1];
		for (var i = 0; i < StandartLeaderboardItems.Length; i++)
		{
			m_Positions[i] = StandartLeaderboardItems[i].RectTransform.anchoredPosition;
		}
		m_Positions[StandartLeaderboardItems.Length] = PlayerLeaderboardItem.RectTransform.anchoredPosition;

		//Create for disable ships
		m_ShipInfos = new List<ShipInfo>();
		for (var i = 0; i < GameManager.Instance.Values.AICount + 1; i++)
		{
			m_ShipInfos.Add(new ShipInfo(-1, 0));
		}
		m_ShipInfos.Capacity = m_ShipInfos.Count;
	}

	public void Update()
	{
		var aliveCount = 0;
		foreach (var ship in GameManager.Instance.Ships)
		{
			if (ship.IsAlive)
			{
				m_ShipInfos[aliveCount].index = ship.Index;
				m_ShipInfos[aliveCount].value = ship.Score;

				aliveCount++;
			}
		}

		for (int i = aliveCount; i < m_ShipInfos.Count; i++)
		{
			m_ShipInfos[i].Reset();
		}

		// Sorts by score, highest first, with empty slots pushed after every live ship; equal
		// scores keep ship order.
		m_ShipInfos.Sort((ShipInfo x, ShipInfo y) =>
		{
			if ((x.index > -1) != (y.index > -1))
				return x.index > -1 ? -1 : 1;
			if (y.value != x.value)
				return y.value.CompareTo(x.value);
			return x.index.CompareTo(y.index);
		});

		bool playerIsVisible = false;

		var standartInfoIndex = 0;
		var anchoredPositionIndex = 0;
		for (var i = 0; i < m_ShipInfos.Count; i++)
		{
			if (m_ShipInfos[i].index <= -1) // disabled ship
			{
				if (!playerIsVisible) // visible player before chancing
				{
					// This is reached when no live entry so far was the player, so the player row
					// goes into the slot right after the last row filled.
					PlayerLeaderboardItem.RectTransform.anchoredPosition = m_Positions[anchoredPositionIndex];
				}

				break;
			}

			if (m_ShipInfos[i].index == 0) // is player? (0 index == player)
			{
				playerIsVisible = true;
				PlayerLeaderboardItem.SetData(i, GameManager.Instance.Ships[m_ShipInfos[i].index]);
				PlayerLeaderboardItem.RectTransform.anchoredPosition = m_Positions[anchoredPositionIndex];
				anchoredPositionIndex++;
			}
			else
			{
				// Ships below the last standard row get no row but still get their rank below.
				// Example: with 5 rows, a player at sorted position 7 takes slot 5, right after
				// the five rows, and is shown as rank 8.
				if (standartInfoIndex < StandartLeaderboardItems.Length)
				{
					StandartLeaderboardItems[standartInfoIndex].SetData(i,
					GameManager.Instance.Ships[m_ShipInfos[i].index]);
					StandartLeaderboardItems[standartInfoIndex].RectTransform.anchoredPosition =
					m_Positions[anchoredPositionIndex];

					standartInfoIndex++;
					anchoredPositionIndex++;
				}
			}

			GameManager.Instance.Ships[m_ShipInfos[i].index].Rank = i;
		}
	}
}
