/*
 * Checks timed Korean subtitles from three sources: a cassette VideoPlayer, a route AudioSource
 * and an event-speech one-shot. They are shown in a label the plugin adds as the HUD's first
 * child. Play advances time in quarter-second frames and records only changes of the shown text,
 * so each expected list is a sequence of distinct texts. The parser theories reach the plugin's
 * nested non-public track type by reflection and check SRT-style cues: start inclusive, end
 * exclusive, comma or dot milliseconds, trimmed multi-line text, and FormatException for malformed
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Logging;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using WesleyMoonScripts.Components;
using Xunit;

public class SubtitleTests
{
    [Fact]
    public void CuesFollowTheCassetteRouteAudioAndEventSpeech()
    {
        var logged = new List<string>();
        void Record(object sender, LogEventArgs args) => logged.Add(args.Data.ToString());
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.planetInfoHeaderText = new GameObject("Header").AddComponent<TextMeshProUGUI>();
        // The header gets a font so the subtitle label can later be checked to use that same font.
        hud.planetInfoHeaderText.font = new TMP_FontAsset("HUD", "");
        var loader = new GameObject("Cassette").AddComponent<LevelCassetteLoader>();
        loader.screenPlayer = loader.gameObject.AddComponent<VideoPlayer>();
        loader.tapes = new[] { new VideoClip { name = "WesleyTape1" }, new VideoClip { name = "WesleyTape2" } };
        loader.routeHeaderText = loader.routeBodyText = new GameObject("Route").AddComponent<TextMeshProUGUI>();
        loader.OnNetworkSpawn();
        // Before the plugin adds its label the HUD has no child, so Shown returns null, which is
        // why null opens the first tape sequence.
        TextMeshProUGUI Label() => hud.transform.childCount == 0 ? null : hud.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        string Shown() => Label()?.text;
        List<string> Play(float seconds, Action<float> advance)
        {
            var shown = new List<string>();
            // Five seconds gives 20 frames with t running from 0 to 4.75; advance sets the
            // source's time before each frame so that frame sees it.
            for (float t = 0; t < seconds; t += 0.25f)
            {
                advance(t);
                Host.Frame(0.25f);
                if (shown.Count == 0 || shown[^1] != Shown()) shown.Add(Shown());
            }
            return shown;
        }

        loader.LoadCassette(0);
        Assert.Equal(new[] { null, "이 테이프를 찾았다면 잘 들어라.", "", "회사는 이 위성을 지도에서 지웠다.\n좌표는 테이프 끝에 있다.", "" },
            Play(5f, t => { loader.screenPlayer.time = t; loader.screenPlayer.isPlaying = t < 4.5f; }));
        Assert.Same(hud.planetInfoHeaderText.font, Label().font);
        // The second load starts at 1 second, and since the label already exists the first
        // recorded text is the cue itself rather than null.
        loader.LoadCassette(0);
        Assert.Equal(new[] { "이 테이프를 찾았다면 잘 들어라.", "" }, Play(1f, t => { loader.screenPlayer.time = 1 + t; loader.screenPlayer.isPlaying = t < 0.5f; }));

        ManualLogSource.Logged += Record;
        loader.LoadCassette(1);
        Assert.Equal(new[] { "" }, Play(1f, t => loader.screenPlayer.time = t));
        ManualLogSource.Logged -= Record;
        // The missing track is logged exactly once across the four frames, not once per frame.
        Assert.Single(logged, line => line.Contains("no track | WesleyTape2"));
        // Stopping the cassette keeps it from driving the label during the route and speech steps.
        loader.screenPlayer.isPlaying = false;

        var route = new GameObject("Route").AddComponent<AudioSource>();
        route.clip = new AudioClip { name = "BerunahRouteAudio", length = 2f };
        Assert.Equal(new[] { "항로 신호를 수신하는 중...", "" }, Play(2f, t => { route.time = t; route.isPlaying = t < 1f; }));

        var speaker = new GameObject("Speaker").AddComponent<AudioSource>();
        // At pitch 2 the 2-second clip is expected to end within the 1 second that Play runs.
        speaker.pitch = 2f;
        speaker.PlayOneShot(new AudioClip { name = "BerunahEventSpeech", length = 2f });
        Assert.Equal(new[] { "경고: 즉시 대피하십시오.", "" }, Play(1f, t => { }));
    }

    static readonly Type Track = typeof(ScrapDisplayPlugin).GetNestedType("WesleySubtitleTrack", BindingFlags.NonPublic);

    /// <summary>
    /// Read parses the track from a TextReader, and TextAt returns the cue at the given second or
    /// null; exceptions arrive wrapped in TargetInvocationException.
    /// </summary>
    static string Cue(string track, double time)
    {
        object read = Track.GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new StringReader(track) });
        return (string)Track.GetMethod("TextAt", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(read, new object[] { time });
    }

    /// <summary>
    /// 01:02:03.250 is 3600 + 120 + 3 + 0.25 = 3723.25 seconds; 1.0 hits the cue, while 0.999 and
    /// the end time 3.5 do not.
    /// </summary>
    [Theory]
    [InlineData("1\n00:00:01,000 --> 00:00:03,500\n하나\n", 0.999, null)]
    [InlineData("1\n00:00:01,000 --> 00:00:03,500\n하나\n", 1.0, "하나")]
    [InlineData("1\n00:00:01,000 --> 00:00:03,500\n하나\n", 3.5, null)]
    [InlineData("1\n01:02:03.250 --> 01:02:04.000\n하나\n", 3723.25, "하나")]
    [InlineData("1\n00:00:00,000 --> 00:00:01,000\n하나\n\n2\n00:00:02,000 --> 00:00:03,000\n둘\n  셋  \n", 2.5, "둘\n셋")]
    public void TrackCueAtTime(string track, double time, string cue) => Assert.Equal(cue, Cue(track, time));

    /// <summary>
    /// Both are refused: a time without milliseconds, and a block holding text but no index and
    /// time line.
    /// </summary>
    [Theory]
    [InlineData("1\n00:00:01 --> 00:00:02\n하나\n")]
    [InlineData("1\n00:00:01,000 --> 00:00:02,000\n하나\n\n둘\n")]
    public void MalformedTimeLineIsRefused(string track) =>
        Assert.IsType<FormatException>(Assert.Throws<TargetInvocationException>(() => Cue(track, 0)).InnerException);
}
