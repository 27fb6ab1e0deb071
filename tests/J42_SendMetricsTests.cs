/*
 * Runs SendMetrics against local HTTP servers. The tests cover getting and storing a device id,
 * queueing metrics sent before the id arrives, honouring the carrier-network preference, and
 * failing cleanly when the id request fails. Until polls frames with short sleeps, because the
 * requests finish asynchronously.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class J42_SendMetricsTests {
	static SendMetrics Start(string url) {
		var go = World.Make("SendMetrics", Vector3.zero);
		// The object stays inactive until trackingUrl is set, so the component has the url before
		// it starts and makes its id request.
		go.SetActive(false);
		var m = go.AddComponent<SendMetrics>();
		m.trackingUrl = url;
		go.SetActive(true);
		return m;
	}
	static void Until(Func<bool> done) {
		// Up to 500 frames with 10 ms sleeps, roughly five seconds, after which the condition must
		// hold.
		for(int i = 0; i < 500 && !done(); i++) { World.Run(1); Thread.Sleep(10); }
		Assert.True(done());
	}

	[Fact]
	public void FirstStartGetsIdAndPostsQueuedAndLaterMetrics() {
		World.New();
		using var server = new TrackingServer();
		var m = Start(server.url);
		// Send accepts a metric even before any id exists; it is held and posted once the id
		// arrives.
		Assert.True(SendMetrics.Send("early|1"));
		Until(() => m.genUdid.Length > 0);
		Assert.Equal(server.issuedIds.Single(), m.genUdid);
		Assert.Equal(m.genUdid, PlayerPrefs.GetString("genudid"));
		Assert.True(SendMetrics.Send("late|2"));
		Until(() => server.metrics.Count == 2);
		// The values are sorted before comparing, because the two posts may arrive in either
		// order.
		Assert.Equal(new[] { "early|1", "late|2" }, server.metrics.Select(p => p.Value).OrderBy(s => s));
		Assert.All(server.metrics, p => Assert.Equal(m.genUdid, p.Key));
	}

	[Fact]
	public void StoredIdIsReusedAndCarrierRefusalHolds() {
		World.New();
		using var server = new TrackingServer();
		PlayerPrefs.SetString("genudid", "id-kept");
		// A stored id and a carrier preference of 0 make the component skip the id request and
		// refuse to send over a carrier network until the preference is toggled to 1.
		PlayerPrefs.SetInt(SendMetrics.SENDCARRIERTITLE, 0);
		var m = Start(server.url);
		Assert.Equal("id-kept", m.genUdid);
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.False(SendMetrics.Send("carrier"));
		SendMetrics.ToggleCarrierNetworkPref();
		Assert.Equal(1, PlayerPrefs.GetInt(SendMetrics.SENDCARRIERTITLE));
		Assert.True(SendMetrics.Send("allowed"));
		Until(() => server.metrics.Count == 1);
		Assert.Equal("allowed", server.metrics[0].Value);
		Assert.Equal("id-kept", server.metrics[0].Key);
		Assert.Empty(server.issuedIds);
	}

	[Fact]
	public void FailedIdRequestStoresErrorAndStopsSending() {
		World.New();
		string url;
		// Disposing the server at once leaves a url where nothing answers.
		using(var gone = new TrackingServer()) url = gone.url;
		var m = Start(url);
		SendMetrics.Send("queued");
		Until(() => m.genUdid.Length > 0);
		Assert.Equal(SendMetrics.GENUDIDERROR, m.genUdid);
		Assert.False(SendMetrics.Send("after"));
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(SendMetrics.Send("offline"));
	}

	[Fact]
	public void EmptyIdReplyFailsThisLaunchAndTheNextLaunchAsksAgain() {
		World.New();
		string url;
		using(var gone = new TrackingServer()) url = gone.url;
		// A bare listener on the same url answers the first request with an empty response.
		using(var empty = new System.Net.HttpListener()) {
			empty.Prefixes.Add(url);
			empty.Start();
			System.Threading.Tasks.Task.Run(() => empty.GetContext().Response.Close());
			var first = Start(url);
			Until(() => first.genUdid.Length > 0);
			Assert.Equal(SendMetrics.GENUDIDERROR, first.genUdid);
		}
		// Whatever the failed launch stored is carried by hand across the fresh World.New, and the
		// next launch must still ask for a new id rather than reuse it.
		string kept = PlayerPrefs.GetString("genudid");
		World.New();
		PlayerPrefs.SetString("genudid", kept);
		using var server = new TrackingServer();
		var m = Start(server.url);
		Until(() => m.genUdid.Length > 0);
		Assert.Equal(server.issuedIds.Single(), m.genUdid);
	}
}
