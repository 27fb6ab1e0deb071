/*
 * Drives a memory card game through its drawn GUI and checks dealing, matching, mismatches, the
 * shuffle card, the win screen and row layout. Each test builds a fresh game with Game and then
 * acts only by clicking card rectangles. State is read back from GUI.drawn: a face-down card is a
 * Button drawn at its rect, and a face-up card is a Box carrying its face texture.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J36_MemoryMatchTests {
	/// <summary>
	/// The object stays inactive until every field is set, including one left-aligned row of eight
	/// card slots, so the control starts with its full setup; Game(3) deals the six face-down cards
	/// that Backs counts, plus one card for each extra action.
	/// </summary>
	static MemoryMatchControl Game(int items, params MatchAction[] extras) {
		World.New();
		var go = new GameObject("Memory");
		go.SetActive(false);
		var m = go.AddComponent<MemoryMatchControl>();
		m.backImage = new Texture2D(50, 50) { name = "back" };
		m.matchItems = Enumerable.Range(0, items).Select(i => new MatchItem { faceImage = new Texture2D(50, 50) { name = "face" + i } }).ToArray();
		m.extraItems = extras.Select(a => new MatchItem { faceImage = new Texture2D(50, 50) { name = "extra" }, matchAction = a }).ToArray();
		m.layoutArrangement.rows = new[] { new LayoutRow { cardCount = 8, alignment = CardAlignment.Left } };
		go.SetActive(true);
		World.Run(1);
		return m;
	}
	static Rect Card(MemoryMatchControl m, int i) { return m.layoutArrangement.GetCardPosition(i); }
	// Clicks a card and returns the face it shows.
	static Texture Flip(MemoryMatchControl m, int i) {
		World.Click(Card(m, i));
		return GUI.drawn.FirstOrDefault(d => d.kind == "Box" && d.rect.Equals(Card(m, i)))?.image;
	}
	static int Backs() { return GUI.drawn.Count(d => d.kind == "Button" && d.image != null && d.image.name == "back"); }
	static int Ups() { return GUI.drawn.Count(d => d.kind == "Box"); }
	// Plays like a player with a good memory; returns the flips made.
	static int Play(MemoryMatchControl m, int cards) {
		var seen = new Dictionary<int, Texture>();
		int flips = 0;
		for(Texture want = null; GUI.Find("You Found") == null && flips < 100; flips++) {
			// A card counts as still face down when a Button is drawn at its rect.
			var backs = Enumerable.Range(0, cards).Where(i => GUI.drawn.Any(d => d.kind == "Button" && d.rect.Equals(Card(m, i)))).ToList();
			// With no card up this turn, pick two remembered face-down cards that share a face;
			// with one card up, pick a remembered card whose face equals want.
			var pair = backs.Where(seen.ContainsKey).GroupBy(i => seen[i]).FirstOrDefault(g => want == null ? g.Count() > 1 : g.Key == want);
			// Otherwise flip the first card not yet seen, falling back to the first face-down card
			// when every one has been seen.
			int c = pair != null ? pair.First() : backs.FirstOrDefault(i => !seen.ContainsKey(i), backs[0]);
			Texture f = seen[c] = Flip(m, c);
			want = want == null ? f : null;
			// A null face (no Box at that rect) or the shuffle card means positions may have
			// changed, so the memory and the pending turn are dropped.
			if(f == null || f.name == "extra") { seen.Clear(); want = null; }
		}
		return flips;
	}

	[Fact]
	public void MatchingAllPairsShowsWinScreenAndPlayAgainDeals() {
		var m = Game(3);
		Assert.Equal(6, Backs());
		int flips = Play(m, 6);
		Assert.NotNull(GUI.Find("You Found All The Matches!"));
		string stats = GUI.Find("Your Time: ").text;
		Assert.EndsWith(" Card Flips: " + flips, stats);
		// "Your Time: " is 11 characters, so the text from index 11 up to " Card" is the elapsed
		// time; "Your Time: 4.2 Card Flips: 9" gives 4.2.
		Assert.True(float.Parse(stats.Substring(11, stats.IndexOf(" Card") - 11)) > 0f);
		World.Click(GUI.Find("Play Again?").rect);
		World.Run(1);
		Assert.Equal(6, Backs());
		Assert.EndsWith(" Card Flips: " + Play(m, 6), GUI.Find("Your Time: ").text);
	}

	[Fact]
	public void MismatchTurnsBackAndFoundPairStaysUp() {
		var m = Game(3);
		bool match = Flip(m, 0) == Flip(m, 1);
		Flip(m, 2);
		// A match leaves cards 0, 1 and 2 up, giving 3 backs; a mismatch turns 0 and 1 back,
		// leaving only card 2 up and 5 backs.
		Assert.Equal(match ? 3 : 5, Backs());
		Assert.Equal(6 - Backs(), Ups());
	}

	[Fact]
	public void ShuffleCardKeepsFoundPairsAndGameCanBeWon() {
		var m = Game(3, MatchAction.Shuffle);
		var f = new List<Texture>();
		while(f.Count < 7 && !GUI.drawn.Any(d => d.kind == "Box" && d.image.name == "extra")) f.Add(Flip(m, f.Count));
		// The last flip either showed the shuffle card or was the seventh, so only the (i - 1) / 2
		// complete turns before it are checked; with i = 5 these are pairs (0,1) and (2,3).
		int i = f.Count, found = Enumerable.Range(0, (i - 1) / 2).Count(k => f[2 * k] == f[2 * k + 1]);
		// The shuffle card stays up beside every found pair, while the six face cards minus the
		// found pairs stay down.
		Assert.Equal(1 + 2 * found, Ups());
		Assert.Equal(6 - 2 * found, Backs());
		int flips = i + Play(m, 7);
		Assert.EndsWith(" Card Flips: " + flips, GUI.Find("Your Time: ").text);
	}

	// An odd centred row puts its first card mid-screen and spreads outward; a right row runs from the right edge below it.
	[Fact]
	public void CentredAndRightRowsLayOutTheCards() {
		var m = Game(3);
		m.layoutArrangement.rows = new[] { new LayoutRow { cardCount = 3 }, new LayoutRow { cardCount = 3, alignment = CardAlignment.Right } };
		World.Run(1);
		var at = GUI.drawn.Where(d => d.kind == "Button").Select(d => (d.rect.x, d.rect.y)).ToArray();
		// Cards sit 60 apart: the centred row fills middle, right, then left at y 35, and the
		// right-aligned row runs leftward from x 939 one step lower, at y 95.
		Assert.Equal(new[] { (487f, 35f), (547f, 35f), (427f, 35f), (939f, 95f), (879f, 95f), (819f, 95f) }, at);
	}
}
