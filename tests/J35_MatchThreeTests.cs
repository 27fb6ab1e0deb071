/*
 * Plays a 5 by 5 MatchThreeControl board through simulated touches. Board builds it from three
 * jewel templates and a main camera. Pair scans a copy of the live grid for a neighbouring pair
 * whose swap does or doesn't line up three. Tap turns a jewel's screen position into one ended
 * touch for one frame. The tests read the score from its GUI label and follow the jewels' grid
 * cells and world positions after a swap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J35_MatchThreeTests {
	const int N = 5;
	static MatchThreeControl Board() {
		World.New();
		// Camera.main, which Tap uses, depends on this MainCamera tag.
		World.Add<Camera>("Cam", new Vector3(0, 2, -15)).gameObject.tag = "MainCamera";
		var go = new GameObject("Board");
		// The templates and board size are set while the board is inactive, so they are in place
		// when it starts; the templates sit far off at (100,100,100).
		go.SetActive(false);
		var c = go.AddComponent<MatchThreeControl>();
		c.jewels = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			var j = World.Add<Jewel>("Jewel" + i, new Vector3(100, 100, 100));
			j.type = (JewelType)i;
			j.gameObject.AddComponent<BoxCollider>();
			c.jewels[i] = j.gameObject;
		}
		c.boardWidth = c.boardHeight = N;
		c.matchWaitLength = 0.1f;
		go.SetActive(true);
		World.Run(1);
		return c;
	}
	/// <summary>
	/// Live jewels are those with an x of at least 0 that aren't dead.
	/// </summary>
	static List<Jewel> Live() { return Object.FindObjectsOfType(typeof(Jewel)).Cast<Jewel>().Where(j => j.x >= 0 && !j.isDead).ToList(); }
	/// <summary>
	/// Counts how many cells in a row from (x,y), stepping by (dx,dy), share its type. For example,
	/// three of one type along x from 0 give Run(g,0,y,1,0)=2.
	/// </summary>
	static int Run(JewelType[,] g, int x, int y, int dx, int dy) {
		int n = 0;
		for(int i = 1; x + dx * i >= 0 && x + dx * i < N && y + dy * i >= 0 && y + dy * i < N && g[x + dx * i, y + dy * i] == g[x, y]; i++) n++;
		return n;
	}
	/// <summary>
	/// Two matching neighbours plus the cell itself make a run of three, either across or up and
	/// down.
	/// </summary>
	static bool Makes(JewelType[,] g, int x, int y) { return Run(g, x, y, 1, 0) + Run(g, x, y, -1, 0) >= 2 || Run(g, x, y, 0, 1) + Run(g, x, y, 0, -1) >= 2; }
	// An adjacent pair whose swap makes a run (match) or not, of one type (same) or two.
	static Jewel[] Pair(bool match, bool same) {
		var js = Live();
		var g = new JewelType[N, N];
		foreach(Jewel j in js) g[j.x, j.y] = j.type;
		foreach(Jewel a in js) foreach(Jewel b in js) {
			// b has to be the right or upper neighbour of a: its coordinate sum is one higher and
			// it shares a row or a column with a.
			if(b.x + b.y != a.x + a.y + 1 || (b.x != a.x && b.y != a.y) || (a.type == b.type) != same) continue;
			// The swap is tried on the grid copy and undone before the next pair is checked; null
			// means no such pair exists.
			g[a.x, a.y] = b.type; g[b.x, b.y] = a.type;
			bool m = Makes(g, a.x, a.y) || Makes(g, b.x, b.y);
			g[a.x, a.y] = a.type; g[b.x, b.y] = b.type;
			if(m == match) return new[] { a, b };
		}
		return null;
	}
	static void Tap(Jewel j) {
		Vector3 s = Camera.main.WorldToScreenPoint(j.transform.position);
		// The touch lasts one frame and is cleared afterwards.
		Input.SetTouches(new Touch(0, new Vector2(s.x, s.y), TouchPhase.Ended));
		Engine.Frame();
		Input.SetTouches();
	}
	/// <summary>
	/// The label reads "Score: " followed by the number, so its seven characters are skipped.
	/// </summary>
	static int Score() { return int.Parse(GUI.Find("Score: ").text.Substring(7)); }

	[Fact]
	public void MatchingSwapScoresClearsAndRefillsFromAbove() {
		var c = Board();
		Jewel[] p = Pair(true, false);
		Vector3 pb = p[1].transform.position;
		int bx = p[1].x, by = p[1].y;
		Tap(p[0]); Tap(p[1]);
		World.Run(20);
		// After the match, the first jewel stands at the second's old position and grid cell, and
		// the score is at least 30.
		Assert.True(Vector3.Distance(pb, p[0].transform.position) < 1e-3f);
		Assert.Equal((bx, by), (p[0].x, p[0].y));
		Assert.True(Score() >= 30);
		var old = Object.FindObjectsOfType(typeof(Jewel)).ToList();
		// Runs up to 20 frames until a live jewel appears that wasn't there before. Each new jewel
		// starts at or above height N, and within a column the one with the higher row starts
		// higher.
		for(int i = 0; i < 20 && Live().All(old.Contains); i++) Engine.Frame();
		var added = Live().Where(j => !old.Contains(j)).ToList();
		Assert.NotEmpty(added);
		foreach(Jewel j in added) {
			Assert.True(j.transform.position.y >= N - 0.01f, "new jewel spawns above the board");
			Assert.All(added.Where(k => k.x == j.x && k.y > j.y), k => Assert.True(k.transform.position.y > j.transform.position.y));
		}
		// After settling, the live jewels cover all 25 cells, and each sits at BoardToWorldPos for
		// its cell.
		World.Run(100);
		var all = Live();
		Assert.Equal(N * N, all.Select(j => j.x * N + j.y).Distinct().Count());
		Assert.All(all, j => Assert.True(Vector3.Distance(j.transform.position, c.BoardToWorldPos(j.x, j.y)) < 1e-3f));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SwapWithoutMatchGoesBack(bool sameType) {
		var c = Board();
		Jewel[] p = Pair(false, sameType);
		Vector3 pa = p[0].transform.position, pb = p[1].transform.position;
		int ax = p[0].x, ay = p[0].y;
		Tap(p[0]); Tap(p[1]);
		World.Run(60);
		// Both jewels end at their old positions and cells, the board is Idle and nothing is
		// scored.
		Assert.True(Vector3.Distance(pa, p[0].transform.position) < 1e-3f && Vector3.Distance(pb, p[1].transform.position) < 1e-3f);
		Assert.Equal((ax, ay), (p[0].x, p[0].y));
		Assert.Equal(JewelState.Idle, c.gameState);
		Assert.Equal(0, Score());
	}

	[Fact]
	public void HowToPanelBlocksTapsAndExitFiresResponse() {
		var c = Board();
		var door = World.Make("Door", Vector3.zero);
		door.SetActive(false);
		var exit = World.Add<ActivateGameObject>("Exit");
		exit.target = door;
		var cg = World.Add<CasualGameButtons>("Buttons");
		cg.buttonGroupRect.rect = new Rect(0, 0, 100, 60);
		cg.howToTextRect.rect = new Rect(0, 0, 300, 200);
		cg.exitResponse = exit;
		c.cgButtons = cg;
		World.Run(1);
		// While the How To Play panel is open, taps leave the jewels unmoved. After Close the same
		// swap scores, and Exit fires the ActivateGameObject response that turns on the door.
		World.Click(GUI.Find("How To").rect);
		Assert.NotNull(GUI.Find("How To Play"));
		Jewel[] p = Pair(true, false);
		Vector3 pa = p[0].transform.position;
		Tap(p[0]); Tap(p[1]);
		World.Run(20);
		Assert.Equal(pa, p[0].transform.position);
		World.Click(GUI.Find("Close").rect);
		Tap(p[0]); Tap(p[1]);
		World.Run(20);
		Assert.True(Score() >= 30);
		World.Click(GUI.Find("Exit").rect);
		Assert.True(door.activeSelf);
	}
}
