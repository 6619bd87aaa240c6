/*
 * Drives the example through the host's text commands and checks the door's open and close flags,
 * the gate wings' swing by distance, the sign and marker that turn toward the player and camera,
 * and the text built from two selected values. Each test requires Engine.errors to be empty at the
 * end.
 */
using UnityEngine;
using Xunit;

public class ExtrasTests : GameTest
{
    /// <summary>
    /// The expected yaws below are written as 0, 45, 90, 270 and 315, so a turn to one side is
    /// compared as 315 rather than -45.
    /// </summary>
    static float Yaw(string name) => Find(name).transform.eulerAngles.y;

    [Fact]
    public void DoorOpensAndClosesAndGateSwingsAwayByDistance()
    {
        Play();
        var anim = Get<Animator>("Door");
        Do("goto Door\nwait 0.1");
        Assert.True(anim.GetBool("DoorOpen"));
        Assert.False(anim.GetBool("DoorClose"));
        Do("goto 25 -10\nwait 0.1");
        Assert.False(anim.GetBool("DoorOpen"));
        Assert.True(anim.GetBool("DoorClose"));

        // Gate centre (-25, -20), distances 10 / 4: closed at 10, 45 degrees at 7, 90 at 3.
        Do("goto -25 -10\nwait 3");
        Assert.Equal(0f, Yaw("GateWingRight"), 1f);
        Do("goto -25 -13\nwait 3");
        // At distance 7 the wings open mirrored: the right wing at 315 and the left at 45, each
        // within the one-degree tolerance of 1f.
        Assert.Equal(315f, Yaw("GateWingRight"), 1f);
        Assert.Equal(45f, Yaw("GateWingLeft"), 1f);
        Do("goto -25 -17\nwait 3");
        Assert.Equal(270f, Yaw("GateWingRight"), 1f);
        // Out of range and back in from the other side: the swing turns the other way.
        Do("goto -25 -35\nwait 3\ngoto -25 -23\nwait 3");
        // Standing at z = -23 is also 3 from the gate centre, but coming from beyond the gate puts
        // the right wing at 90 instead of 270.
        Assert.Equal(90f, Yaw("GateWingRight"), 1f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SignFacesPlayerAndMarkerFacesCameraAsTheyMove()
    {
        Play();
        Do("goto 10 4\nwait 0.1");
        Assert.Equal(90f, Yaw("DefenseSign"), 1f);
        Assert.Equal(0f, Find("DefenseSign").transform.eulerAngles.x, 1f);
        Do("goto -10 4\nwait 0.1");
        Assert.Equal(270f, Yaw("DefenseSign"), 1f);
        var marker = Find("CameraMarker").transform;
        var cam = Find("Main Camera").transform;
        // The marker counts as facing the camera when its forward axis is within one degree of the
        // direction to the camera, checked again after the walk and look commands.
        Assert.True(Vector3.Angle(marker.forward, cam.position - marker.position) < 1f);
        Do("walk 1 0 1\nlook 5 0");
        Assert.True(Vector3.Angle(marker.forward, cam.position - marker.position) < 1f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ShowSelectionPrintsBothValuesOrTheError()
    {
        Do("press Show Selection");
        Assert.Equal("Error: Please make a selection", TextOf("SelectionText"));
        Do("select 2 1\npress Show Selection");
        Assert.Equal("Selected values:\n2 - 1", TextOf("SelectionText"));
        Do("select 0 -1\npress Show Selection");
        Assert.Equal("Error: Please make a selection", TextOf("SelectionText"));
        Assert.Empty(Engine.errors);
    }
}
