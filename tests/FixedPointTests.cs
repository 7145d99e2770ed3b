// The fixed-point rules the kick, ball and keeper physics rest on, and the physics world the match computes in.
using System.Text;
using TALDELOR;
using Xunit;
using FP = TALDELOR.StrTALDELORFixedPoint;
using FV3 = TALDELOR.StrTALDELORFixedVector3;

public class FixedPointTests
{
	/// <summary>
	/// With shift 20, one raw unit is 1/1048576, the scale of every raw number below; the static
	/// constructor sets it once, before any test of the class runs.
	/// </summary>
	static FixedPointTests() { FP.SetShiftValue(20); }

	static int Raw(FP v) { return v.GetRawData(); }

	[Fact]
	public void ArithmeticRoundsToNearestAndHalvesAwayFromZero()
	{
		Assert.Equal(1 << 20, Raw(FP.s_One));
		// 2/3 is 699050.67 raw, rounded up to 699051; 1/3 is 349525.33, rounded down, and its
		// negative mirrors it.
		Assert.Equal(699051, Raw(new FP(2) / 3));
		Assert.Equal(349525, Raw(FP.s_One / 3));
		Assert.Equal(-349525, Raw(-FP.s_One / 3));
		FP tiny = new FP(); tiny.SetRawData(-1);
		// Raw -1 times 0.5 is -0.5 raw, an exact half, which goes away from zero to -1 rather than
		// to 0.
		Assert.Equal(-1, Raw(tiny * 0.5));
		Assert.Equal(2.25, (double)(new FP(1.5) * 1.5));
		// Mod keeps the dividend's sign: -7 mod 3 gives -1, not 2.
		FP m = new FP(-7); m.Mod(3);
		Assert.Equal(-1.0, (double)m);
		// 1/30 is 34952.53 raw, rounded to 34953, the same size as the physics step below.
		FP step = FP.s_Zero; step.Add(1f / 30f);
		Assert.Equal(34953, Raw(step));
	}

	[Fact]
	public void ConversionsAndComparisonsWithPlainNumbers()
	{
		FP a = new FP(); a.SetData(0.1);
		// 0.1 is 104857.6 raw, rounded to 104858, close enough to read back as 0.1 to five places.
		Assert.Equal(104858, Raw(a));
		Assert.Equal(0.1f, a.GetFloat(), 5);
		Assert.True(a > 0.05f && a < 0.2 && 1 > a);
		Assert.True(new FP(3) == 3);
		Assert.Equal(4.5, (double)(5 - new FP(0.5)));
		FP b = new FP(); b.SetRawData(Raw(a));
		Assert.Equal(a, b);
	}

	[Fact]
	public void TablesGiveExactValuesAtTheirPoints()
	{
		Assert.Equal(4.0, (double)CLHSFixedPointMath.Sqrt(new FP(16)));
		Assert.Equal(5.5, (double)CLHSFixedPointMath.Sqrt(new FP(30.25)), 3);
		Assert.Equal(FP.s_One, CLHSFixedPointMath.Sin(FP.s_PIDiv2));
		Assert.Equal(0, Raw(CLHSFixedPointMath.Cos(-FP.s_PIDiv2)));
		Assert.Equal(System.Math.PI / 4, (double)CLHSFixedPointMath.ATan2(FP.s_One, FP.s_One), 4);
		Assert.Equal(5.0, (double)new FV3(new FP(3), new FP(4), FP.s_Zero).Magnitude());
		StrTALDELORFixedRect goal = CGNComputing.s_GoalRect;
		// Contains counts the minimum edge as inside and the maximum edge as outside.
		Assert.True(goal.Contains(new FV3(goal.xMin, goal.yMin, FP.s_Zero)));
		Assert.False(goal.Contains(new FV3(goal.xMax, goal.yMin, FP.s_Zero)));
	}

	// A keeper's body angle a few raw units below zero wraps to just below 2π: still a fraction of a turn, the tables' last entry.
	[Fact]
	public void AnglesJustBelowZeroAndJustBelowAFullTurnStayInsideTheTables()
	{
		foreach (int below in new[] { 1, 2, 3 })
		{
			// Raw -1 to -3, and 2π less 1 to 3 raw, must both read as a tiny negative angle:
			// cosine near 1, sine and tangent just below zero.
			FP negative = new FP(); negative.SetRawData(-below);
			FP turn = new FP(); turn.SetRawData(Raw(FP.s_2PI) - below);
			foreach (FP angle in new[] { negative, turn })
			{
				Assert.Equal(1.0, (double)CLHSFixedPointMath.Cos(angle), 4);
				Assert.InRange((double)CLHSFixedPointMath.Sin(angle), -0.002, 0.0);
				Assert.InRange((double)CLHSFixedPointMath.Tan(angle), -0.002, 0.0);
			}
		}
	}

	// A dive's speed before the keeper's cap can pass 45, whose squares pass the raw int: measured, not wrapped below zero.
	[Fact]
	public void LongVectorsAreMeasuredPastTheRawIntsRange()
	{
		// 50²+40²+10² is 4200, about 64.8, and 36²+48² is 3600, so 60.
		Assert.Equal(System.Math.Sqrt(4200), (double)new FV3(new FP(50), new FP(-40), new FP(10)).Magnitude(), 1);
		Assert.Equal(60.0, (double)new StrTALDELORFixedVector2(new FP(36), new FP(48)).Magnitude(), 1);
	}

	// The ball and the ground as CGNComputing.InitPhyiscsObjects makes them, in a world of their own.
	static CLHSPhysicsWorld2D Pitch(CLHSPhysicsObject2D ball)
	{
		CLHSPhysicsWorld2D world = new CLHSPhysicsWorld2D();
		ball.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_SPHERE;
		ball.m_Radius = CGNComputing.s_BallRadius;
		ball.m_Static = false;
		world.AddPhysicsObject(ball);
		CLHSPhysicsObject2D ground = new CLHSPhysicsObject2D();
		ground.m_ShapeType = CLHSPhysicsObject2D.EShapeType.SHAPE_RECTANGLE;
		ground.m_Rectangle = new StrTALDELORFixedRect(new FP(-100), new FP(-100), new FP(300), new FP(300));
		ground.m_Position = new FV3(FP.s_Zero, FP.s_Zero, new FP(-100));
		ground.m_Weight = new FP(1000);
		ground.m_UserControl = true;
		// The ground is turned a quarter turn about x; the ball, dropped from y 2, must come to
		// rest on it at y 0.05 to 0.2, as the test below checks.
		ground.m_Rotation.Set(-FP.s_PIDiv2, FP.s_Zero, FP.s_Zero);
		ground.m_ElasticFactor = FP.s_One / 2;
		ground.m_ForceRemovalSpeed.SetData(3);
		CGNComputing.SetCollisionDataForDefence(ground);
		world.AddPhysicsObject(ground);
		world.Update(FP.s_Zero, true);
		return world;
	}

	static string DropBall(out FV3 rest)
	{
		CLHSPhysicsObject2D ball = new CLHSPhysicsObject2D();
		ball.m_Position = new FV3(FP.s_Zero, new FP(2), new FP(-11));
		CLHSPhysicsWorld2D world = Pitch(ball);
		// 150 steps of 1/30 s simulate five seconds, enough for the ball to settle.
		for (int i = 0; i < 150; ++i)
			world.Update(FP.s_One / 30, false);
		rest = ball.m_Position;
		StringBuilder snapshot = new StringBuilder();
		// Comparing this whole snapshot across two drops checks that the same input gives the same
		// state.
		world.GetSnapShot(snapshot);
		return snapshot.ToString();
	}

	[Fact]
	public void AFallingBallLandsOnTheGroundTheSameWayEveryTime()
	{
		FV3 rest1, rest2;
		string first = DropBall(out rest1);
		Assert.InRange((double)rest1.y, 0.05, 0.2);
		Assert.Equal(-11.0, (double)rest1.z, 3);
		Assert.Equal(first, DropBall(out rest2));
	}
}
