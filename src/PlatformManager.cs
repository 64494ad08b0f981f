/*
 * Lays the staircase ahead of the player and sends rows left behind back to the pool. Row i stands
 * 1.5 higher and 1.5 further (z) than row i-1, from initialPlatform (row 0): a platform (layer 8)
 * over an empty strip (layer 9) spanning x -5.8..5.8, the two as deep as initialPlatform. The player
 * slides one way on a row and the other way on the next, so each platform overlaps the one before
 * it at the end the player slides towards there. When the player is seen sliding the other way, the
 * rows ahead are laid again. Some rows carry a ruby, a hazard or a boost cell; now and then a
 * FallingObstacle drops onto a row ahead.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformManager : MonoBehaviour {

	[HideInInspector]
	public static PlatformManager Instance;

	public GameObject initialPlatform;

	/// <summary>
	/// Set by ColorBank; a platform takes it the first time it is stepped on.
	/// </summary>
	public Material touchedMaterial;

	public GameObject platformPrefab;

	public GameObject emptyPrefab;

	public GameObject rubyPrefab;

	public GameObject hazardPrefab;

	public GameObject boostPrefab;

	public GameObject obstaclePrefab;

	public int rowsAhead = 8;

	public int rowsBehind = 3;

	public float rubyRatio = 0.25f;

	public float hazardRatio = 0.1f;

	public float boostRatio = 0.08f;

	public float obstacleRatio = 0.05f;

	class Row {
		public int index;
		public float left, right, lift;
		public Platform platform;
		public GameObject strip, item, obstacle;
	}

	List<Row> rows = new List<Row>();

	List<GameObject> pool = new List<GameObject>();

	Vector3 origin;

	Vector3 size;

	Transform obstacleHolder;

	int nextIndex = 1;

	/// <summary>
	/// The side the player slides to on odd rows; the other one on even rows.
	/// </summary>
	int side = 1;

	bool wideNext;

	int boostRows;

	float boostX;

	BoostPlayer pendingBoost;

	int lastRow = -1;

	float lastX;

	void Awake() {
		if(Instance == null) {
			Instance = this;
		}
	}

	void Start() {
		origin = initialPlatform.transform.position;
		size = initialPlatform.transform.localScale;
		obstacleHolder = new GameObject("Obstacles").transform;
		obstacleHolder.parent = transform;
		Row row = new Row();
		row.platform = initialPlatform.GetComponent<Platform>();
		row.platform.isShown = true;
		row.left = origin.x - size.x / 2f;
		row.right = origin.x + size.x / 2f;
		row.strip = Take(emptyPrefab, new Vector3(0f, origin.y - 0.1f, origin.z), new Vector3(11.6f, size.y, size.z));
		rows.Add(row);
		Build(0, 0f);
	}

	void Update() {
		Vector3 p = Player.Instance.transform.position;
		int at = (int)((p.z - origin.z) / 1.5f + 0.5f);
		bool onRow = Mathf.Abs(p.z - origin.z - 1.5f * at) < 0.01f;
		// Sliding along a row the other way than the rows ahead were laid for.
		if(onRow && at > 0 && at == lastRow && p.x != lastX) {
			int moving = p.x > lastX ? 1 : -1;
			if(moving != SideOf(at)) {
				Relay(at, moving);
			}
		}
		lastRow = onRow ? at : -1;
		lastX = p.x;
		while(rows[0].index < at - rowsBehind) {
			Recycle(rows[0]);
			rows.RemoveAt(0);
		}
		Build(at, 2f);
		foreach(Row row in rows) {
			if(row.lift > 0f) {
				float step = Mathf.Clamp(8f * Time.deltaTime, 0f, row.lift);
				row.lift -= step;
				Shift(row, step);
				row.platform.isShown = row.lift <= 0f;
			}
		}
	}

	int SideOf(int index) {
		return index % 2 == 1 ? side : -side;
	}

	void Build(int at, float lift) {
		while(nextIndex <= at + rowsAhead) {
			AddRow(nextIndex++, lift);
		}
	}

	void AddRow(int index, float lift) {
		Row last = rows[rows.Count - 1];
		Row row = new Row();
		row.index = index;
		int before = SideOf(index - 1);
		int kind = 0;
		float width;
		if(boostRows > 0) {
			// The rows under a boosted hop, all around the hop's landing x.
			boostRows--;
			width = 2.6f;
			row.left = boostX - width / 2f;
		}
		else {
			if(index >= 3) {
				float r = Random.value;
				kind = r < rubyRatio ? 1 : r < rubyRatio + hazardRatio ? 2 : r < rubyRatio + hazardRatio + boostRatio ? 3 : 0;
			}
			// A hazard lies at the end of a row where the player arrives first and leaves last, so the
			// overlaps on both sides of it are wider, and the next row has none.
			if(kind == 2 && wideNext) {
				kind = 0;
			}
			bool wide = kind == 2 || wideNext;
			wideNext = kind == 2;
			width = index == 1 ? 3.6f : wide ? Random.Range(2.8f, 3.6f) : Random.Range(2.4f, 3.6f);
			float overlap = wide ? Random.Range(2f, 2.4f) : Random.Range(1f, 1.4f);
			if(index == 1) {
				row.left = origin.x - width / 2f;
			}
			else {
				row.left = Mathf.Clamp(before > 0 ? last.right - overlap : last.left + overlap - width, -5.8f, 5.8f - width);
			}
		}
		row.right = row.left + width;
		float y = origin.y + 1.5f * index;
		float z = origin.z + 1.5f * index;
		float top = y + size.y / 2f;
		row.platform = Take(platformPrefab, new Vector3(row.left + width / 2f, y, z), new Vector3(width, size.y, size.z)).GetComponent<Platform>();
		row.strip = Take(emptyPrefab, new Vector3(0f, y - 0.1f, z), new Vector3(11.6f, size.y, size.z));
		row.platform.isShown = true;
		if(pendingBoost != null && boostRows == 0) {
			pendingBoost.nextPlatform = row.platform.transform;
			pendingBoost = null;
		}
		int after = SideOf(index);
		if(kind == 1) {
			row.item = Place(rubyPrefab, after > 0 ? row.right - 0.4f : row.left + 0.4f, top, z);
		}
		else if(kind == 2) {
			row.item = Place(hazardPrefab, after > 0 ? row.right - 0.25f : row.left + 0.25f, top, z);
		}
		else if(kind == 3) {
			// At the end the player slides towards, so every landing passes over it.
			float x = after > 0 ? row.right - 0.5f : row.left + 0.5f;
			row.item = Take(boostPrefab, new Vector3(x, top + 0.05f, z), new Vector3(1f, 0.1f, size.z));
			pendingBoost = row.item.GetComponent<BoostPlayer>();
			row.platform.boostCell = pendingBoost;
			boostRows = pendingBoost.totalPlatformToJump;
			pendingBoost.moveSide = SideOf(index + boostRows);
			boostX = Mathf.Clamp(x, -4.5f, 4.5f);
		}
		rows.Add(row);
		if(index >= 10 && Random.value < obstacleRatio && !rows.Exists(r => r.obstacle != null)) {
			Row first = rows.Find(r => r.index == index - 4);
			if(first != null) {
				// FallingObstacle starts 25 above its parent: the holder stands at the row's top.
				obstacleHolder.position = new Vector3(0f, top, 0f);
				first.obstacle = ObjectPool.Get.Object(obstaclePrefab, obstacleHolder, pool);
				FallingObstacle obstacle = first.obstacle.GetComponent<FallingObstacle>();
				obstacle.firstPlatform = first.platform;
				obstacle.spawnedPlatform = row.platform;
				obstacle.initialPosition = obstacleHolder.InverseTransformPoint(new Vector3(row.left + width / 2f, top + obstaclePrefab.transform.localScale.y / 2f, z));
				first.obstacle.SetActive(true);
			}
		}
		if(lift > 0f) {
			row.lift = lift;
			row.platform.isShown = false;
			Shift(row, -lift);
		}
	}

	/// <summary>
	/// Lays the rows after the given one again, for the side the player slides to on it.
	/// </summary>
	void Relay(int at, int moving) {
		side = at % 2 == 1 ? moving : -moving;
		while(rows[rows.Count - 1].index > at) {
			Recycle(rows[rows.Count - 1]);
			rows.RemoveAt(rows.Count - 1);
		}
		foreach(Row row in rows) {
			if(row.obstacle != null) {
				row.obstacle.SetActive(false);
				row.obstacle = null;
			}
		}
		Platform current = rows[rows.Count - 1].platform;
		if(current.boostCell != null) {
			current.boostCell.gameObject.SetActive(false);
			current.boostCell = null;
		}
		boostRows = 0;
		wideNext = false;
		pendingBoost = null;
		nextIndex = at + 1;
	}

	GameObject Place(GameObject prefab, float x, float top, float z) {
		Vector3 scale = prefab.transform.localScale;
		return Take(prefab, new Vector3(x, top + scale.y / 2f, z), scale);
	}

	GameObject Take(GameObject prefab, Vector3 position, Vector3 scale) {
		GameObject go = ObjectPool.Get.Object(prefab, transform, pool);
		// A ruby taken by the player is free again while its row still stands.
		foreach(Row row in rows) {
			if(row.item == go) {
				row.item = null;
			}
		}
		go.transform.position = position;
		go.transform.localScale = scale;
		go.SetActive(true);
		return go;
	}

	void Shift(Row row, float dy) {
		row.platform.transform.position += Vector3.up * dy;
		row.strip.transform.position += Vector3.up * dy;
		if(row.item != null) {
			row.item.transform.position += Vector3.up * dy;
		}
	}

	void Recycle(Row row) {
		row.platform.gameObject.SetActive(false);
		row.strip.SetActive(false);
		if(row.item != null) {
			row.item.SetActive(false);
		}
		if(row.obstacle != null) {
			row.obstacle.SetActive(false);
		}
	}
}
