/*
 * Drives the main vehicle through App.Send commands and steps the player frame by frame, checking
 * eases of position, rotation, steering and wheel roll. Car loads a site and vehicle, sets 12 fps,
 * a roll direction of 1 with the wheel straight, zero rotation and a start position. It then runs
 * two seconds so those eases end before a test measures. The helpers compare positions within 0.01
 * m and rotations within half a degree, and read the steering angle from the wheel's axle.
 */
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

    // the wheel turned this far about x since it stood at before
    static void Rolled(float angle, Quaternion before, Transform wheel)
    {
        // Pre-multiplying by the roll turns the start rotation about the parent's x axis; at most
        // 0.5 degrees apart passes.
        Assert.True(Quaternion.Angle(Quaternion.Euler(angle, 0, 0) * before, wheel.localRotation) < 0.5f, wheel.localEulerAngles.ToString());
    }

    // steering angle about y, whatever the roll about x
    static float Steer(VehicleWheel wheel)
    {
        Vector3 axle = wheel.transform.localRotation * Vector3.right;
        // A steer of θ about y sends the local right axis to (cos θ, 0, −sin θ), so atan2(−z, x)
        // gives θ back; for 22.5 degrees the axle is about (0.924, 0, −0.383). A roll about x
        // leaves that axis unchanged.
        return Mathf.Atan2(-axle.z, axle.x) * Mathf.Rad2Deg;
    }

    static MainVehicle Car(string site, string vehicle, string pos)
    {
        App.LoadSite(site, vehicle);
        App.Send("resetFPS", "12");
        App.Send("setWheelRotate", "1,0");
        App.Send("setCarRotation", "0,0,0");
        App.Send("setCarPos", pos);
        // At 12 fps, two seconds is 24 frames, twice the 12 frames the position eases below take.
        StandInPlayer.Seconds(2);
        return VehicleContol.getInstance.mMainCar;
    }

    [Fact]
    public void SetCarPosEasesOntoTheGroundAndTheShadowFollows()
    {
        // site_2's ramp rises 10 degrees toward +z from z 37
        MainVehicle car = Car("site_2", "vehicle_3", "0,0,40");
        Vector3 car0 = car.transform.position;
        Vector3 shadow0 = CameraControl.getInstance.mVehicleShadowCamera.mCamera.position;
        Quaternion wheel0 = car.mWheels[2].transform.localRotation;

        App.Send("setCarPos", "0,0,44");
        StandInPlayer.Frames(1);
        // 4/12 m in the first frame: the wheels roll 120 degrees, backwards about x for type 1
        Rolled(-120, wheel0, car.mWheels[2].transform);
        StandInPlayer.Frames(5);
        // Six of twelve frames is halfway, so z sits at 42 between 40 and 44.
        Assert.Equal(42, car.transform.position.z, 2);
        StandInPlayer.Frames(6);
        Near(new Vector3(0, 1.21f, 44), car.transform.position);
        // An x of 350 is a 10-degree pitch, the slope of the ramp under the car.
        Assert.Equal(350, car.transform.eulerAngles.x, 1);
        // The shadow camera moved by the same offset as the car.
        Near(car.transform.position - car0, CameraControl.getInstance.mVehicleShadowCamera.mCamera.position - shadow0);
        Near(car.transform.position + Vector3.up * 10, CameraControl.getInstance.mVehicleShadowCamera.mProjector.position);

        // Two numbers are not a position, and the car is still where it was 13 frames later.
        App.Send("setCarPos", "3,3");
        StandInPlayer.Frames(13);
        Near(new Vector3(0, 1.21f, 44), car.transform.position);
    }

    [Fact]
    public void SetCarRotationTurnsTheShortWayRound()
    {
        MainVehicle car = Car("site_1", "vehicle_2", "0,0,0");
        App.Send("setCarRotation", "0,350,0");
        StandInPlayer.Frames(12);
        Assert.Equal(350, car.transform.eulerAngles.y, 1);

        // From 350 the short way to 10 goes up through 0; halfway, after 6 frames, the yaw is at 0
        // (or 360). The long way round would be near 180.
        App.Send("setCarRotation", "0,10,0");
        StandInPlayer.Frames(6);
        Assert.Equal(0, Mathf.DeltaAngle(0, car.transform.eulerAngles.y), 1);
        StandInPlayer.Frames(6);
        Assert.Equal(10, car.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void SetWheelRotateSteersTheFrontWheelsAndSetsTheRollDirection()
    {
        MainVehicle car = Car("site_1", "vehicle_2", "0,0,0");
        Transform steering = car.SteeringWheel;

        // A steering-wheel angle of 270 turns the front wheels 22.5 degrees, a twelfth of it; the
        // rear wheel stays straight.
        App.Send("setWheelRotate", "1,270");
        StandInPlayer.Frames(1);
        Assert.Equal(22.5f, Steer(car.mWheels[0]), 1);
        Assert.Equal(22.5f, Steer(car.mWheels[1]), 1);
        Assert.Equal(0, Steer(car.mWheels[2]), 1);
        // After one frame the steering wheel has moved only partway, and the 300 to 355 range lies
        // on the negative side of 0. After two seconds it reads 270.
        Assert.InRange(steering.localEulerAngles.z, 300, 355);
        StandInPlayer.Seconds(2);
        Assert.Equal(270, steering.localEulerAngles.z, 0);

        Quaternion wheel0 = car.mWheels[2].transform.localRotation;
        // At a twelfth, −900 would be −75, but the wheels are expected at −45. The −1 reverses the
        // roll, so 4 m forward gives +120 where direction 1 gave −120.
        App.Send("setWheelRotate", "-1,-900");
        App.Send("setCarPos", "0,0,4");
        StandInPlayer.Frames(1);
        Assert.Equal(-45, Steer(car.mWheels[0]), 1);
        Rolled(120, wheel0, car.mWheels[2].transform);
    }

    [Fact]
    public void NumbersReadTheSameOnADeviceThatWritesDecimalCommas()
    {
        App.LoadSite();
        App.Send("resetFPS", "12");
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // de-DE writes decimal commas; "10.5" and "0.354" must still read as decimals under it.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            App.Send("setCarRotation", "0,10.5,0");
            App.Send("setVehicleUI", "L,0.354,0.369");
            StandInPlayer.Frames(13);
            Assert.Equal(10.5f, VehicleContol.getInstance.mMainCar.transform.eulerAngles.y, 1);
            Vector3 mirror = MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale;
            Assert.Equal(1.5f, mirror.x, 2);
            Assert.Equal(1.5f, mirror.y, 2);
            // Closes the mirror so later tests start with it shut.
            App.Send("setVehicleUI", "L,0,0");
        }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
    }

    [Fact]
    public void ResetFPSSetsTheFramesOfLaterEases()
    {
        MainVehicle car = Car("site_1", "vehicle_2", "0,0,0");
        try
        {
            // At 4 fps the ease takes four frames, 1 m each from 0 to 4, so z is 3 after three
            // frames. The finally puts back 12, which later eases use.
            App.Send("resetFPS", "4");
            App.Send("setCarPos", "0,0,4");
            StandInPlayer.Frames(3);
            Near(new Vector3(0, 0, 3), car.transform.position);
            StandInPlayer.Frames(1);
            Near(new Vector3(0, 0, 4), car.transform.position);
        }
        finally { App.Send("resetFPS", "12"); }
    }
}
