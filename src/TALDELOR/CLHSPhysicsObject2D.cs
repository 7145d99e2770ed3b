/*
 * Simulates fixed-point objects arranged in parent-son trees, with swept collision between a flat
 * rectangle or circle and a sphere. A frame runs InitBeforeUpdate to clear sliding contacts.
 * Update then applies gravity, projects velocity off sliding normals and integrates local and
 * world pose. ProcessCollide runs on object pairs with a shared CCollisionInfo that keeps the
 * earliest hit, sampling the sphere's path in the plane object's own frame. ProcessCollisionInfo
 * rewinds both objects to the recorded positions, re-integrates velocity to the collision time,
 * applies an elastic exchange along the combined normal and raises the static OnCollide event.
 */
namespace TALDELOR
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Taldelor physics object2 d.
	/// </summary>
	public class CLHSPhysicsObject2D
	{
        #region Constant Variables
            /// <summary>
            /// Capacity of m_aSlidingNormals; AddSlidingNormal drops any normal added after five
            /// are stored in one update cycle.
            /// </summary>
            public const int c_MaxSlidings = 5;
        #endregion
        #region Static Variables
            /// <summary>
            /// Shared by every instance. ProcessCollisionInfo invokes it after resolving a
            /// collision, or alone when either object is virtual. It is skipped while null.
            /// </summary>
            public static CLHSPhysicsObject2D.CollideFunction OnCollide;
            /// <summary>
            /// Lower bound for CCollisionInfo.m_ElapsedTime, one hundredth of one unit. A collision
            /// found at 0.003 with a sample step of 0.005 is recorded with an elapsed time of 0.01,
            /// unless the frame time is shorter.
            /// </summary>
            public static StrTALDELORFixedPoint s_MinElapsedTime = StrTALDELORFixedPoint.s_One / 100;
        #endregion
        #region Instance Variables
            #region Simulation Variables
                /// <summary>
                /// When true, UpdateVelocity skips gravity and AddCollisionVelocity leaves this
                /// object's velocity untouched, so only the owner's input moves it.
                /// </summary>
                public bool m_UserControl; // 사용자 제어 on/off
                /// <summary>
                /// When either object of a recorded collision is virtual, ProcessCollisionInfo only
                /// raises OnCollide and changes no position or velocity.
                /// </summary>
                public bool m_Virtual;

                /// <summary>
                /// Set by AddSon and cleared by DelSon. A non-null parent makes _Position and
                /// _Velocity local: they are rotated by the parent's actual rotation and offset by
                /// its actual position or velocity, and gravity is not applied.
                /// </summary>
                private CLHSPhysicsObject2D m_Parent;
                /// <summary>
                /// Update, UpdateVelocity, InitBeforeUpdate, the rollback methods, GetSnapShot and
                /// ProcessCollide all recurse through this list. Adding to it directly, rather than
                /// through AddSon, leaves the son's m_Parent unset.
                /// </summary>
                public  List<CLHSPhysicsObject2D> m_Sons = new List<CLHSPhysicsObject2D>();

                /// <summary>
                /// Read only by GetSnapShot as the first field of each line.
                /// </summary>
                public string m_Nickname;

                /// <summary>
                /// AddCollisionVelocity multiplies the two objects' factors, so 0.5 against 0.5
                /// gives an effective restitution of 0.25.
                /// </summary>
                public StrTALDELORFixedPoint m_ElasticFactor = StrTALDELORFixedPoint.s_One;// 탄성지수, 1: 완전탄성충돌, 0: 완전비탄성충돌
                /// <summary>
                /// Applied to the other object. After a collision this object's value times the
                /// elapsed time is subtracted from the partner's speed, and it is stored with the
                /// sliding normals a sphere gets from this plane. The default of zero removes
                /// nothing.
                /// </summary>
                public StrTALDELORFixedPoint m_ForceRemovalSpeed = StrTALDELORFixedPoint.s_Zero;

                /// <summary>
                /// Written through m_Radius so a circle's m_Rectangle stays in step with it.
                /// </summary>
                private StrTALDELORFixedPoint _Radius = StrTALDELORFixedPoint.s_One; // shape이 CIRCLE인 경우에만 유효
                /// <summary>
                /// Local bounds in the object's own frame. A rectangle plane is tested and gets its
                /// normal from these bounds. A circle plane uses the centre of these bounds as its
                /// centre.
                /// </summary>
                public StrTALDELORFixedRect m_Rectangle = new StrTALDELORFixedRect(); // shape이 RECTANGLE인 경우에만 유효
                /// <summary>
                /// Defaults to true. Static objects skip Update unless forced, are ignored by the
                /// rollback methods, and keep their velocity through ProcessCollisionInfo.
                /// AddCollisionVelocity treats a static object as unmovable.
                /// </summary>
                public bool m_Static = true;
                /// <summary>
                /// Decides collision dispatch. Only a rectangle or circle paired with a sphere
                /// produces a collision.
                /// </summary>
                public EShapeType m_ShapeType;
                /// <summary>
                /// A disabled object is skipped by ProcessCollide, by Update unless forced, and by
                /// the rollback methods.
                /// </summary>
                public bool m_Enabled = true;
                /// <summary>
                /// Multiplies s_G in UpdateVelocity for root objects only. 0 turns gravity off and
                /// 2 doubles it.
                /// </summary>
                public StrTALDELORFixedPoint m_GRatio = StrTALDELORFixedPoint.s_One; // 이 값과 중력가속도를 곱하여 자유 낙하 속도 계산, y축 outworld 가정
                /// <summary>
                /// True after construction or after m_Position is set. The next Update then copies
                /// the newly computed actual position into the old position, so that step has no
                /// swept motion to collide along.
                /// </summary>
                private bool m_BeforeFirstUpdate;
                /// <summary>
                /// Used as mass only when neither object in a collision is static. With m1=m2=1 and
                /// full elasticity the two normal components simply swap.
                /// </summary>
                public StrTALDELORFixedPoint m_Weight = StrTALDELORFixedPoint.s_One;
                /// <summary>
                /// Width of the edge band in which a plane's collision normal tilts away from
                /// straight up. It is passed as rad to ComputeCollisionNormalRectangle and as
                /// edgerad to ComputeCollisionNormalCircle.
                /// </summary>
                public StrTALDELORFixedPoint m_EdgeRadius; // 충돌시 모서리에서 normal을 계산하는 근사치 
                public uint m_CollisionType = 1;
                public uint m_CollisionMask = uint.MaxValue;
                #region Velocity/Slidings related variables
                    /// <summary>
                    /// One contact plane recorded during the current cycle. UpdateVelocity removes
                    /// any velocity component that points against m_Normal, then slows the rest by
                    /// m_ForceRemovalSpeed times the step time.
                    /// </summary>
                    public struct StrSlidingInfo
                    {
                        public StrTALDELORFixedVector3 m_Normal;
                        public StrTALDELORFixedPoint m_ForceRemovalSpeed;
                    }
                    /// <summary>
                    /// Fixed-size buffer. Only the first m_NumSlidings entries are meaningful, and
                    /// InitBeforeUpdate resets the count without clearing the entries.
                    /// </summary>
                    public StrSlidingInfo[] m_aSlidingNormals = new StrSlidingInfo[c_MaxSlidings];
                    public int m_NumSlidings;

                    /// <summary>
                    /// Position in the parent's frame, or in world space for a root. It is read and
                    /// written directly by the simulation to bypass the m_Position setter.
                    /// </summary>
                    private StrTALDELORFixedVector3 _Position = StrTALDELORFixedVector3.zero;
                    /// <summary>
                    /// Added to the parent's actual rotation to give m_ActualRotation; a root
                    /// copies it unchanged.
                    /// </summary>
                    public StrTALDELORFixedVector3 m_Rotation = StrTALDELORFixedVector3.zero;// 오일러 회전각, 0~360이 스케일이다.
                    /// <summary>
                    /// Local velocity. Collision code writes this field directly because the
                    /// m_Velocity setter would also overwrite m_OldVelocity.
                    /// </summary>
                    private StrTALDELORFixedVector3 _Velocity = StrTALDELORFixedVector3.zero;
                    /// <summary>
                    /// World position produced by Update. ComputePositionFromActualPosition copies
                    /// it back to _Position only for roots.
                    /// </summary>
                    public StrTALDELORFixedVector3 m_ActualPosition = StrTALDELORFixedVector3.zero;
                    public StrTALDELORFixedVector3 m_ActualRotation = StrTALDELORFixedVector3.zero;
                    /// <summary>
                    /// World velocity: the parent's actual velocity plus the local velocity rotated
                    /// by the parent's actual rotation. Sliding projection and collision response
                    /// read it.
                    /// </summary>
                    public StrTALDELORFixedVector3 m_ActualVelocity = StrTALDELORFixedVector3.zero;
                    /// <summary>
                    /// World XY bounds: the local rectangle shifted by the actual position, with no
                    /// rotation applied. Spheres never update it.
                    /// </summary>
                    public StrTALDELORFixedRect m_ActualRectangle = new StrTALDELORFixedRect();

                    // 이전 위치 계산용
                    public StrTALDELORFixedVector3 m_OldActualPosition = StrTALDELORFixedVector3.zero;
                    /// <summary>
                    /// Velocity at the start of the current step. Collision handling uses it to
                    /// recompute the velocity at the moment of impact, and RollBack restores it.
                    /// </summary>
                    public StrTALDELORFixedVector3 m_OldVelocity = StrTALDELORFixedVector3.zero; 
                #endregion
            #endregion
        #endregion
        #region Properties
                /// <summary>
                /// For a circle the setter also rebuilds m_Rectangle centred on the local origin,
                /// so radius 3 gives x=-3, y=-3, width 6, height 6. Setting the radius before the
                /// shape type becomes circle leaves m_Rectangle unchanged, so order matters.
                /// </summary>
                public StrTALDELORFixedPoint m_Radius
                {
                    get
                    {
                        return this._Radius;
                    }
                    set
                    {
                        this._Radius = value;
                        if (this.m_ShapeType == EShapeType.SHAPE_CIRCLE)
                        {
                            this.m_Rectangle.Set(-this._Radius, -this._Radius, this._Radius * 2, this._Radius * 2);
                        }
                    }
                }

                /// <summary>
                /// Gets or sets the m position.
                /// 셋할때 Update()를 호출해주어야한다.
                /// </summary>
                /// <value>The m position.</value>
                public StrTALDELORFixedVector3 m_Position
                {
                    get
                    {
                        return this._Position;
                    }
                    // Marks this object and its direct sons as before their first update, so the
                    // next Update treats the new position as a teleport rather than a sweep.
                    // Grandsons are not marked.
                    set
                    {
                        this._Position = value;
                        this.m_BeforeFirstUpdate = true;
                        for (int i = 0; i < this.m_Sons.Count; i++)
                        {
                            this.m_Sons[i].m_BeforeFirstUpdate = true;
                        }
                    }
                }

                public StrTALDELORFixedVector3 m_Velocity
                {
                    get
                    {
                        return this._Velocity;
                    }
                    // Also overwrites m_OldVelocity, so a velocity assigned from outside becomes
                    // the start-of-step velocity that collision resolution and rollback return to.
                    set
                    {
                        this._Velocity = value;
                        this.m_OldVelocity = this._Velocity;
                    }
                }
                #region Class CCollisionInfo
                    /// <summary>
                    /// Collision information.
                    /// </summary>
                    public class CCollisionInfo
                    {
                        /// <summary>
                        /// _ProcessCollidePlaneAndSphere always stores the rectangle or circle here
                        /// and the sphere in m_Object2. Both stay null until a collision is
                        /// recorded, so ProcessCollisionInfo should only run on a filled record.
                        /// </summary>
                        public CLHSPhysicsObject2D m_Object1; // 부딪힌 오브젝트1
                        public CLHSPhysicsObject2D m_Object2; // 부딪힌 오브젝트2
                        /// <summary>
                        /// A new hit replaces the stored one only when this is negative or the new
                        /// time is earlier. Found times are never below zero, so the default of
                        /// zero admits nothing; a caller sets it negative before a pass.
                        /// </summary>
                        public StrTALDELORFixedPoint m_CollisionTime = StrTALDELORFixedPoint.s_Zero;
                        /// <summary>
                        /// Step length used for force removal in AddCollisionVelocity. It is
                        /// clamped to at least one sample step and s_MinElapsedTime, and to at most
                        /// the frame time.
                        /// </summary>
                        public StrTALDELORFixedPoint m_ElapsedTime = StrTALDELORFixedPoint.s_Zero; // 충돌에 따른 시뮬레이션이 진행된 시간
                        /// <summary>
                        /// Contact point converted back to world space, passed to OnCollide.
                        /// </summary>
                        public StrTALDELORFixedVector3 m_CollisionPosition = StrTALDELORFixedVector3.zero;
                        /// <summary>
                        /// The plane's actual position and the sphere centre at the last sample
                        /// before contact; ProcessCollisionInfo moves both objects back to these
                        /// positions.
                        /// </summary>
                        public StrTALDELORFixedVector3 m_PositionBeforeCollision1 = StrTALDELORFixedVector3.zero;
                        public StrTALDELORFixedVector3 m_PositionBeforeCollision2 = StrTALDELORFixedVector3.zero;
                        /// <summary>
                        /// World-space normals, rotated only. Normal1 belongs to the plane and has
                        /// its z sign toward the sphere's side; Normal2 points from the sphere
                        /// centre to the contact.
                        /// </summary>
                        public StrTALDELORFixedVector3 m_Normal1 = StrTALDELORFixedVector3.zero;
                        public StrTALDELORFixedVector3 m_Normal2 = StrTALDELORFixedVector3.zero;
                    }
                #endregion
            #endregion
        #region Delegate
            /// <summary>
            /// position is the world-space contact point stored in the collision record.
            /// </summary>
            public delegate void CollideFunction(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2, StrTALDELORFixedVector3 position);
        #endregion
        #region Enum
            /// <summary>
            /// SHAPE_POINT is accepted by the dispatcher, but no pair that involves it produces a
            /// collision.
            /// </summary>
            public enum EShapeType
            {
                SHAPE_POINT,
                SHAPE_RECTANGLE,
                SHAPE_CIRCLE,
                SHAPE_SPHERE
            }
        #endregion
        #region Functions
            #region Public/Protected Methods
                public CLHSPhysicsObject2D()
                {
                    // Ensures the first Update sets the old position equal to the computed one
                    // instead of sweeping from the origin.
                    this.m_BeforeFirstUpdate = true;
                }

                /// <summary>
                /// Forward mode applies X, then Z, then Y rotations, each skipped when its angle is
                /// zero. Inverse mode applies the negated angles in reverse order, Y, Z, X, which
                /// undoes the forward mode. Working on a copy lets callers pass the same variable
                /// as result and vec.
                /// </summary>
                public static void ComputeRotation(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, ref StrTALDELORFixedVector3 rotation, bool inverse)
                {
                    StrTALDELORFixedVector3 result2 = vec;

                    if (inverse == false)
                    {
                        if (rotation.x != 0)
                        {
                            CLHSFixedPointMath.ComputeXRotation(ref result2, ref result2, rotation.x);
                        }
                        if (rotation.z != 0)
                        {
                            CLHSFixedPointMath.ComputeZRotation(ref result2, ref result2, rotation.z);
                        }
                        if (rotation.y != 0)
                        {
                            CLHSFixedPointMath.ComputeYRotation(ref result2, ref result2, rotation.y);
                        }
                    }
                    else
                    {
                        if (rotation.y != 0)
                        {
                            CLHSFixedPointMath.ComputeYRotation(ref result2, ref result2, -rotation.y);
                        }
                        if (rotation.z != 0)
                        {
                            CLHSFixedPointMath.ComputeZRotation(ref result2, ref result2, -rotation.z);
                        }
                        if (rotation.x != 0)
                        {
                            CLHSFixedPointMath.ComputeXRotation(ref result2, ref result2, -rotation.x);
                        }
                    }
                    result = result2;
                }

                /// <summary>
                /// rect에 r이 테두리라고 생각하고 r과 rect의 충돌지점 pos에 대한 normal을 구한다.
                /// rect의 일차원 평면 근사치에 대해서 normal을 구하지만 모서리에서 근사치를 쓰면 오차가 커지므로 
                /// r의 영역을 더 깎은 rect2를 이용하여 r -> rect2를 구한다(RECTANGLE of rect2), r을 부피로 생각했을 때 rect1과 rect2의 체적비는 r과 충돌했을 때 보이지 않는 체적비이므로
                /// 이를 normal.x/y에 곱하여 준다.
                /// ---------------            ---------------
                /// |     ~        |            |     ~        | 
                /// |   ~          |         -  |   ~          | 
                /// |  ~           | ---->      |  ~           |
                /// |   ~          |            |   ~          | 
                /// |     ~        |            |     ~        | 
                /// ---------------            ---------------
                /// </summary>
                /// <returns>The collision normal.</returns>
                /// <param name="result">Result.</param>
                /// <param name="rect">Rect.</param>
                /// <param name="rad">Rad.</param>
                /// <param name="colposition">Colposition.</param>
                private static void ComputeCollisionNormalRectangle(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedRect rect, StrTALDELORFixedPoint rad, ref StrTALDELORFixedVector3 colposition, bool normalzPlus)
                {
                    // Distances from the contact to each edge, in the plane's local frame. A
                    // contact inside the rectangle has all four distances non-negative.
                    StrTALDELORFixedPoint left_dist = colposition.x - rect.x;
                    StrTALDELORFixedPoint right_dist = rect.xMax - colposition.x;
                    StrTALDELORFixedPoint bottom_dist = colposition.y - rect.y;
                    StrTALDELORFixedPoint top_dist = rect.yMax - colposition.y;

                    // Only the nearer edge on each axis tilts the normal, in proportion to how
                    // deep the contact sits inside the edge band. With the rectangle spanning x
                    // 0..10, rad 2 and contact x 1, left_dist 1 gives x = -(2-1)/2 = -0.5; at x 5
                    // both distances exceed rad and x is 0.
                    if (left_dist <= right_dist)
                    {
                        if (left_dist < rad)
                        {
                            result.x = -(rad - left_dist) / rad;
                        }
                        else
                        {
                            result.x.SetData(0);
                        }
                    }
                    else
                    {
                        if (right_dist < rad)
                        {
                            result.x = (rad - right_dist) / rad;
                        }
                        else
                        {
                            result.x.SetData(0);
                        }
                    }
                    // Same rule on the y axis, with the bottom edge giving a negative tilt and the
                    // top edge a positive one.
                    if (bottom_dist <= top_dist)
                    {
                        if (bottom_dist < rad)
                        {
                            result.y = -(rad - bottom_dist) / rad;
                        }
                        else
                        {
                            result.y.SetData(0);
                        }
                    }
                    else
                    {
                        if (top_dist < rad)
                        {
                            result.y = (rad - top_dist) / rad;
                        }
                        else
                        {
                            result.y.SetData(0);
                        }
                    }

                    // The z component is the square root of one minus x squared minus y squared; x
                    // and y are each in -1..1, so for x=0.5, y=0.5 the root is of 1 - 0.25 - 0.25
                    // = 0.5.
                    result.z = CLHSFixedPointMath.Sqrt(StrTALDELORFixedPoint.s_One - result.x * result.x - result.y * result.y);

                    // normalzPlus is true when the sphere centre is on the positive z side of the
                    // plane, so the normal's z points toward the sphere.
                    if (normalzPlus == false)
                    {
                        result.z.Mul(-1);
                    }
                }

                private static void ComputeCollisionNormalCircle(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector2 circlepos, StrTALDELORFixedPoint circlerad, StrTALDELORFixedPoint edgerad, ref StrTALDELORFixedVector3 colposition, bool normalzPlus)
                {
                    // dir runs from the contact toward the circle centre in the plane's XY frame.
                    StrTALDELORFixedVector2 dir = StrTALDELORFixedVector2.zero;
                    dir.Set(circlepos.x - colposition.x, circlepos.y - colposition.y);
                    StrTALDELORFixedPoint mag = dir.Magnitude();

                    if (mag >= circlerad)
                    {
                        // 원의 중심으로 부터 충돌 위치가까지의 거리가 원의 반지름을 넘어간다면
                        // 충돌 위치로부터 원의 중심을 향하는 방향을 normal로 하여 리턴
                        dir.Div(mag);
                        result.Set(dir.x, dir.y, StrTALDELORFixedPoint.s_Zero);
                    }
                    else
                    {
                        // 원의 중심으로 부터 충돌 위치가까지의 거리가 원의 반지름을 넘어가지 않는다면 원의 반지름에서 edgerad만큼 안쪽 모서리를 구축, 충돌 위치에 대한 normal 리턴

                        StrTALDELORFixedPoint dist = mag - (circlerad - edgerad);

                        // Contacts inside the inner disk of radius circlerad minus edgerad get a
                        // straight (0,0,1) normal. In the band, circlerad 10, edgerad 2 and mag 9
                        // give dist 1 and div 0.5, so x,y are half the unit direction and z is
                        // sqrt(0.75), about 0.87.
                        if (dist <= 0)
                        {
                            result.Set(0, 0, 1);
                        }
                        else
                        {
                            dir.Div(mag);
                            StrTALDELORFixedPoint div = dist / edgerad;
                            result.Set(div * dir.x, div * dir.y, CLHSFixedPointMath.Sqrt(1 - div * div));
                        }
                    }

                    // Flips z so the normal faces the side the sphere is on, matching the
                    // rectangle case.
                    if (normalzPlus == false)
                    {
                        result.z.Mul(-1);
                    }
                }

                private static void ComputeCollisionNormalSphere(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 spherepos, ref StrTALDELORFixedVector3 colposition)
                {
                    // Unit vector from the sphere centre to the contact point.
                    result = colposition - spherepos;
                   result.Normalize();
                }

                /// <summary>
                /// Adds the collision velocity.
                /// 물체1's normal I 물체2's normal이 직교인 경우에만 의미가 있음.
                /// </summary>
                /// <param name="obj1">Object1.</param>
                /// <param name="obj2">Object2.</param>
                /// <param name="normal1">Normal1.</param>
                /// <param name="normal2">Normal2.</param>
                /// <param name="time">Time.</param>
                private static void AddCollisionVelocity(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2, ref StrTALDELORFixedVector3 normal1, ref StrTALDELORFixedVector3 normal2, StrTALDELORFixedPoint time)
                {
                    // Keeps only the component of each velocity that runs along its own normal,
                    // toward the other object. A receding or sideways motion contributes zero.
                    StrTALDELORFixedPoint dot1 = StrTALDELORFixedVector3.Dot(normal1, obj1.m_ActualVelocity);
                    StrTALDELORFixedVector3 colVel1 = (dot1 > 0) ? (normal1 * dot1) : StrTALDELORFixedVector3.zero;
                    StrTALDELORFixedPoint dot2 = StrTALDELORFixedVector3.Dot(normal2, obj2.m_ActualVelocity);
                   StrTALDELORFixedVector3 colVel2 = (dot2 > 0) ? (normal2 * dot2) : StrTALDELORFixedVector3.zero;
                    // Both factors multiply; if either is 0 the collision is fully inelastic along
                    // the normal.
                    StrTALDELORFixedPoint ef = obj1.m_ElasticFactor * obj2.m_ElasticFactor;
                    StrTALDELORFixedPoint m1 = obj1.m_Weight, m2 = obj2.m_Weight, mt = m1 + m2;
                    StrTALDELORFixedVector3 d1, d2;

                    // A static obj1 acts as an infinitely heavy body: it keeps its component, and
                    // obj2 leaves with (1+e) times obj1's component minus e times its own. The
                    // next branch is the mirror case for a static obj2.
                    if (obj1.m_Static)
                    {
                        d1 = colVel1;
                        d2 = colVel1 * (StrTALDELORFixedPoint.s_One + ef) - colVel2 * ef;
                    }
                    else if (obj2.m_Static)
                    {
                        d1 = -colVel1 * ef + colVel2 * (StrTALDELORFixedPoint.s_One + ef);
                        d2 = colVel2;
                    }
                    else
                    {
                        // One-dimensional restitution formula over total mass. With m1=m2=1 and
                        // e=1, d1 becomes colVel2 and d2 becomes colVel1, so the components swap.
                        d1 = colVel1 * ((m1 - m2 * ef) / mt) + colVel2 * ((m2 + m2 * ef) / mt);
                        d2 = colVel1 * ((m1 + m1 * ef) / mt) + colVel2 * ((m2 - m1 * ef) / mt);
                    }

                    if (obj1.m_UserControl == false)
                    {
                        // Only the change, d1-colVel1, is added, so any motion off the normal is
                        // kept. The speed is then cut by the other object's removal speed times
                        // time. Speed 5 with a cut of 1 is scaled by 4/5 to speed 4, and a speed
                        // at or below the cut becomes zero.
                        obj1._Velocity.Add(d1 - colVel1);

                        StrTALDELORFixedPoint mag1 = obj1._Velocity.Magnitude();
                        StrTALDELORFixedPoint fr1 = obj2.m_ForceRemovalSpeed * time;
                        if (mag1 <= fr1)
                        {
                            obj1._Velocity = StrTALDELORFixedVector3.zero;
                        }
                        else
                        {
                           obj1._Velocity.Mul((mag1 - fr1) / mag1);
                        }

                        // Refreshes the world velocity after the local change so later steps read
                        // the post-collision value.
                        obj1.ComputeActualVelocity();
                    }

                    if (obj2.m_UserControl == false)
                    {
                        // Mirror of obj1's update, using obj1's removal speed to slow obj2.
                        obj2._Velocity.Add(d2 - colVel2);

                        StrTALDELORFixedPoint mag2 = obj2._Velocity.Magnitude();
                        StrTALDELORFixedPoint fr2 = obj1.m_ForceRemovalSpeed * time;
                        if (mag2 <= fr2)
                        {
                            obj2._Velocity = StrTALDELORFixedVector3.zero;
                        }
                        else
                        {
                            obj2._Velocity.Mul((mag2 - fr2) / mag2);
                        }

                        obj2.ComputeActualVelocity();
                    }
                }

                private static void _ProcessCollidePlaneAndSphere(CLHSPhysicsObject2D plane, CLHSPhysicsObject2D sphere, StrTALDELORFixedPoint time, CCollisionInfo colinfo)
                {
                    // Both sphere positions are moved into the plane's frame, where the plane is
                    // the z=0 surface, so the test reduces to a sphere crossing z=0.
                    StrTALDELORFixedVector3 ap = sphere.m_ActualPosition;
                    StrTALDELORFixedVector3 op = sphere.m_OldActualPosition;
                    StrTALDELORFixedRect r = new StrTALDELORFixedRect();

                    plane.IntoMyWorldSpace(ref ap, ref ap, false);
                    plane.IntoMyWorldSpace(ref op, ref op, false);

                    // Velocity per unit time along the sweep; curr times dir moves the sphere from
                    // op toward ap.
                    StrTALDELORFixedVector3 dir = (ap - op) / time;
                    StrTALDELORFixedPoint left_edge, right_edge, comp_left, comp_right;
                    StrTALDELORFixedPoint bottom = StrTALDELORFixedPoint.s_Zero;
                    StrTALDELORFixedPoint top = time;

                    // Works out the time window [bottom, top] in which the sphere's z extent
                    // overlaps z=0, returning early when it never does. With op.z=-5, ap.z=5,
                    // radius 1, time 1 and dir.z 10, bottom is 0.4 (top edge reaches 0) and top is
                    // 0.6 (lower edge passes 0).
                    if (dir.z >= 0)
                    {
                        left_edge = ap.z + sphere.m_Radius;
                        comp_left = op.z - sphere.m_Radius;
                        if (left_edge < StrTALDELORFixedPoint.s_Zero || comp_left > StrTALDELORFixedPoint.s_Zero)
                        {
                            return;
                        }
                        right_edge = op.z + sphere.m_Radius;
                        comp_right = ap.z - sphere.m_Radius;
                        if (right_edge < StrTALDELORFixedPoint.s_Zero)
                        {
                            bottom = -right_edge / dir.z;
                        }
                        if (comp_right > StrTALDELORFixedPoint.s_Zero)
                        {
                            top = time - comp_right / dir.z;
                        }
                    }
                    else
                    {
                        // Mirror of the rising case for a sphere moving toward negative z.
                        left_edge = ap.z - sphere.m_Radius;
                        comp_left = op.z + sphere.m_Radius;
                        if (left_edge > StrTALDELORFixedPoint.s_Zero || comp_left < StrTALDELORFixedPoint.s_Zero)
                        {
                            return;
                        }
                        right_edge = op.z - sphere.m_Radius;
                        comp_right = ap.z + sphere.m_Radius;
                        if (right_edge > StrTALDELORFixedPoint.s_Zero)
                        {
                            bottom = -right_edge / dir.z;
                        }
                        if (comp_right < StrTALDELORFixedPoint.s_Zero)
                        {
                            top = time - comp_right / dir.z;
                        }
                    }

                    // Clamps the window to the step itself.
                    if (bottom < StrTALDELORFixedPoint.s_Zero)
                    {
                        bottom = StrTALDELORFixedPoint.s_Zero;
                    }
                    if (top > time)
                    {
                        top = time;
                    }

                    StrTALDELORFixedPoint iter;
                    StrTALDELORFixedPoint mag = dir.Magnitude();

                    if (mag == StrTALDELORFixedPoint.s_Zero)
                    {
                        iter = time;
                    }
                    else
                    {
                        // Sample spacing equal to the time the sphere needs to travel 0.01 units;
                        // at speed 2 that is 0.005. A motionless sphere is tested once.
                        iter = (StrTALDELORFixedPoint.s_One / 100) / mag;
                    }

                    // 충돌 시뮬레이션
                    bool found = false;
                    StrTALDELORFixedPoint curr = bottom;
                    StrTALDELORFixedPoint colT = curr;
                    StrTALDELORFixedVector2 offset = StrTALDELORFixedVector2.zero;
                    StrTALDELORFixedVector3 colpos = StrTALDELORFixedVector3.zero;

                    // Steps through the window. At each sample the plane cuts the sphere in a
                    // circle of radius sqrt(r^2 - z^2), which is tested in 2D against the
                    // rectangle or circle. A radius-5 sphere at z 3 gives a cross-section radius
                    // of 4.
                    do
                    {
                        StrTALDELORFixedVector2 circlecolpos = StrTALDELORFixedVector2.zero;

                        ap = op + dir * curr;

                        // Samples in which the plane does not cut the sphere are skipped, and the
                        // loop advances.
                        if (sphere.m_Radius > CLHSFixedPointMath.Abs(ap.z))
                        {
                            StrTALDELORFixedPoint rad = sphere.m_Radius * sphere.m_Radius - ap.z * ap.z;

                            if (rad > StrTALDELORFixedPoint.s_Zero)
                            {
                                rad = CLHSFixedPointMath.Sqrt(rad);
                                r.Set(ap.x - rad, ap.y - rad, rad * 2, rad * 2);
                                offset.Set(ap.x, ap.y);
                                if (plane.m_ShapeType == EShapeType.SHAPE_RECTANGLE)
                                {
                                    found = CLHSFixedPointMath.IsIntersectRectAndCircle(ref circlecolpos, ref plane.m_Rectangle, ref r, ref offset, rad);
                                }
                                else if (plane.m_ShapeType == EShapeType.SHAPE_CIRCLE)
                                {
                                    StrTALDELORFixedVector2 pc = plane.m_Rectangle.center;
                                    found = CLHSFixedPointMath.IsIntersectCircleAndCircle(ref circlecolpos, ref pc, plane.m_Radius, ref offset, rad);
                                }
                                else
                                {
                                    // A plane of any other shape yields no collision.
                                    return;
                                }
                            }

                            if (found == true)
                            {
                                colpos.Set(circlecolpos.x, circlecolpos.y, StrTALDELORFixedPoint.s_Zero);
                                break;
                            }
                            else
                            {
                                // For a motionless sphere the single sample is final.
                                if (mag == StrTALDELORFixedPoint.s_Zero)
                                {
                                    break;
                                }
                            }
                        }

                        // colT trails curr, so on a hit it holds the last sample before contact,
                        // or bottom when the first sample already touches.
                        colT = curr;
                        curr = curr + iter;
                    }
                    while (curr <= top);
                    if (found == false)
                    {
                        return;
                    }

                    StrTALDELORFixedVector3 n1 = StrTALDELORFixedVector3.zero;
                    StrTALDELORFixedVector3 n2 = StrTALDELORFixedVector3.zero;
                    // Both normals are computed in the plane's frame from the contact point and
                    // the sphere centre at the touching sample.
                    if (plane.m_ShapeType == EShapeType.SHAPE_RECTANGLE)
                    {
                        ComputeCollisionNormalRectangle(ref n1, ref plane.m_Rectangle, plane.m_EdgeRadius, ref colpos, ap.z >= 0);
                    }
                    else if (plane.m_ShapeType == EShapeType.SHAPE_CIRCLE)
                    {
                        StrTALDELORFixedVector2 pc = plane.m_Rectangle.center;
                        ComputeCollisionNormalCircle(ref n1, ref pc, plane.m_Radius, plane.m_EdgeRadius, ref colpos, ap.z >= 0);
                    }
                    ComputeCollisionNormalSphere(ref n2, ref ap, ref colpos);

                    // normal2가 normal1을 넘어섰다면 plane의 안쪽으로 침투한 것이므로 침투시킬 필요없이 강제로 덮어쓴다.
                    StrTALDELORFixedVector3 v = n2 - n1;
                    // Since n2 - n1 points from the plane into the sphere's approach, a
                    // non-positive dot product means the sphere is not moving into the contact,
                    // and no collision is recorded. A sphere falling onto a flat top has n2 - n1 =
                    // (0,0,-2) and dir.z < 0, giving a positive dot.
                    if (StrTALDELORFixedVector3.Dot(dir, v) <= 0)
                    {
                        return;
                    }

                    // Rewinds to the last non-touching sample so the sphere is placed just before
                    // contact.
                    ap = op + dir * colT;

                    // 충돌 포인트, normal, 이전 움직임 속도를 world space로 환원 
                    plane.OutMyWorldSpace(ref colpos, ref colpos, false);
                    plane.OutMyWorldSpace(ref ap, ref ap, false);
                    // true rotates the normals without adding the plane's position.
                    plane.OutMyWorldSpace(ref n1, ref n1, true);
                    plane.OutMyWorldSpace(ref n2, ref n2, true);
                    // The step-start velocity converted to world space, as the sphere had it
                    // before this step's gravity and sliding.
                    StrTALDELORFixedVector3 colVel = sphere.m_OldVelocity;
                    sphere._ComputeActualVelocity(ref colVel, ref sphere.m_OldVelocity);

                    // A sphere that was not heading into the contact at the start of the step is
                    // resting or sliding. It is snapped to the pre-contact sample and given a
                    // sliding normal from the contact toward its centre. It then re-runs Update
                    // for the remaining time, so UpdateVelocity removes the into-plane motion.
                    StrTALDELORFixedPoint dot = StrTALDELORFixedVector3.Dot(n2, colVel);
                    if (dot <= 0)
                    {
                        sphere.m_ActualPosition = ap;
                        sphere.ComputePositionFromActualPosition();
                        sphere.AddSlidingNormal(-n2, plane.m_ForceRemovalSpeed);
                        sphere.Update(time - colT, false);
                        return;
                    }
                    else
                    {
                        // Keeps only the earliest hit across all pairs tested with this record.
                        if (colinfo.m_CollisionTime < StrTALDELORFixedPoint.s_Zero || colT < colinfo.m_CollisionTime)
                        {
                            curr = colT;

                            // 물리 시뮬레이션을 할 비율 계산, 정밀도를 높이기 위하여 자잘한 elapsedTime은 s_MinElapsedTime으로 설정한다.
                            colinfo.m_CollisionTime = curr;
                            // Example: colT 0.003, iter 0.005 and time 0.1 raise the elapsed time
                            // to 0.005 and then to 0.01.
                            if (curr < iter)
                            {
                                curr = iter;
                            }
                            if (curr < s_MinElapsedTime)
                            {
                                curr = s_MinElapsedTime;
                            }
                            if (curr > time)
                            {
                                curr = time;
                            }
                            colinfo.m_ElapsedTime = curr;
                            colinfo.m_Object1 = plane;
                            colinfo.m_Object2 = sphere;
                            colinfo.m_CollisionPosition = colpos;
                            // The plane's position is recorded as it is now; the sphere's is the
                            // pre-contact sample.
                            colinfo.m_PositionBeforeCollision1 = plane.m_ActualPosition;
                            colinfo.m_PositionBeforeCollision2 = ap;
                            colinfo.m_Normal1 = n1;
                            colinfo.m_Normal2 = n2;
                        }

                    }
                }

                /// <summary>
                /// Sorts both objects into per-shape slots. Only a rectangle with a sphere or a
                /// circle with a sphere, in either order, reaches the sweep test, always with the
                /// plane first. Two points return at once, and every other mix falls through to the
                /// final return.
                /// </summary>
                private static void _ProcessCollide(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2, StrTALDELORFixedPoint time, CCollisionInfo colinfo)
                {
                    CLHSPhysicsObject2D point1 = null;
                    CLHSPhysicsObject2D rect1 = null;
                    CLHSPhysicsObject2D rect2 = null;
                    CLHSPhysicsObject2D circle1 = null;
                    CLHSPhysicsObject2D circle2 = null;
                    CLHSPhysicsObject2D sphere1 = null;
                    CLHSPhysicsObject2D sphere2 = null;

                    switch (obj1.m_ShapeType)
                    {
                        case EShapeType.SHAPE_POINT:
                            point1 = obj1;
                            break;
                        case EShapeType.SHAPE_RECTANGLE:
                            rect1 = obj1;
                            break;
                        case EShapeType.SHAPE_CIRCLE:
                            circle1 = obj1;
                            break;
                        case EShapeType.SHAPE_SPHERE:
                            sphere1 = obj1;
                            break;
                        default:
                            return;
                    }

                    switch (obj2.m_ShapeType)
                    {
                        case EShapeType.SHAPE_POINT:
                            if (point1 == null)
                            {
                                point1 = obj2;
                            }
                            else
                            {
                                return;
                            }
                            break;
                        case EShapeType.SHAPE_RECTANGLE:
                            if (rect1 == null)
                            {
                                rect1 = obj2;
                            }
                            else
                            {
                                rect2 = obj2;
                            }
                            break;
                        case EShapeType.SHAPE_CIRCLE:
                            if (circle1 == null)
                            {
                                circle1 = obj2;
                            }
                            else
                            {
                                circle2 = obj2;
                            }
                            break;
                        case EShapeType.SHAPE_SPHERE:
                            if (sphere1 == null)
                            {
                                sphere1 = obj2;
                            }
                            else
                            {
                                sphere2 = obj2;
                            }
                            break;
                        default:
                            return;
                    }

                    if (rect1 != null && sphere1 != null)
                    {
                        _ProcessCollidePlaneAndSphere(rect1, sphere1, time, colinfo);
                    }
                    else if (circle1 != null && sphere1 != null)
                    {
                        _ProcessCollidePlaneAndSphere(circle1, sphere1, time, colinfo);
                    }
                    else
                    {
                        return;
                    }
                }

                public static void ProcessCollide(CLHSPhysicsObject2D obj1, CLHSPhysicsObject2D obj2, StrTALDELORFixedPoint time, CCollisionInfo colinfo)
                {
                    // Each pair checks both flags, including the pairs reached through the son
                    // recursion.
                    if(obj1.m_Enabled == false || obj2.m_Enabled == false)
                    {
                        return;
                    }

                    // Tests the pair itself, then every combination of obj1 or one of its direct
                    // sons with obj2 or one of its direct sons, skipping the pair just tested.
                    // Each inner call recurses again, so grandsons are reached and a pair can be
                    // tested more than once. The record only changes when a strictly earlier time
                    // is found.
                    _ProcessCollide(obj1, obj2, time, colinfo);

                    // obj1의 계층구조도 체크하여준다.
                    for(int i = 0; i <= obj1.m_Sons.Count;i++)
                    {
                        CLHSPhysicsObject2D parent;
                        if(i == 0)
                        {
                            parent = obj1;
                        }
                        else
                        {
                            parent = obj1.m_Sons[i-1];
                        }

                        // obj2의 계층구조도 체크하여준다.
                        for (int j = 0; j <= obj2.m_Sons.Count; j++)
                        {
                            // 편의상 아직. obj1과 obj2의 계층은 같다는 가정으로 짜겠다(문제될 것이 없다)
                            if(i == 0 && j == 0)
                            {
                                continue;
                            }
                            
                            CLHSPhysicsObject2D son;
                            if(j == 0)
                            {
                                son = obj2;
                            }
                            else
                            {
                                son = obj2.m_Sons[j - 1];
                            }

                            ProcessCollide(parent, son, time, colinfo);
                        }
                    }
                }

                /// <summary>
                /// Precondition: colinfo holds a recorded collision, so both objects are non-null.
                /// </summary>
                public static void ProcessCollisionInfo(CCollisionInfo colinfo)
                {
                    CLHSPhysicsObject2D o1 = colinfo.m_Object1;
                    CLHSPhysicsObject2D o2 = colinfo.m_Object2;

                    if (o1.m_Virtual || o2.m_Virtual)
                    {
                        if (OnCollide != null)
                        {
                            OnCollide(o1, o2, colinfo.m_CollisionPosition);
                        }
                        return;
                    }

                    // Moves both objects back to their recorded positions and makes those the old
                    // positions, so any later sweep or rollback starts from the point of contact.
                    o1.m_ActualPosition = colinfo.m_PositionBeforeCollision1;
                    o1.ComputePositionFromActualPosition();
                    o1.m_OldActualPosition = colinfo.m_PositionBeforeCollision1;
                    o2.m_ActualPosition = colinfo.m_PositionBeforeCollision2;
                    o2.ComputePositionFromActualPosition();
                    o2.m_OldActualPosition = colinfo.m_PositionBeforeCollision2;

                    // Merges the two opposing normals into one axis. For a sphere on a flat top,
                    // (0,0,1) minus (0,0,-1) normalises to (0,0,1) for the plane, and n2 is
                    // (0,0,-1) for the sphere.
                    StrTALDELORFixedVector3 n1 = colinfo.m_Normal1 - colinfo.m_Normal2;
                    n1.Normalize();
                    StrTALDELORFixedVector3 n2 = -n1;

                    // 충돌 시간만큼으로 가속도를 계산하고 현재 가속도를 더한다.
                    if (o1.m_Static == false)
                    {
                        o1._Velocity = o1.m_OldVelocity;
                        o1.UpdateVelocity(colinfo.m_CollisionTime);
                    }
                    if (o2.m_Static == false)
                    {
                        o2._Velocity = o2.m_OldVelocity;
                        o2.UpdateVelocity(colinfo.m_CollisionTime);
                    }

                    // 충돌에 따른 새로운 속도를 계산하여 설정한다.
                    AddCollisionVelocity(o1, o2, ref n1, ref n2, colinfo.m_ElapsedTime);

                    // 이전속도 갱신
                    o1.m_OldVelocity = o1._Velocity;
                    o2.m_OldVelocity = o2._Velocity;

                    // 충돌이벤트 발생
                    if (OnCollide != null)
                    {
                        OnCollide(o1, o2, colinfo.m_CollisionPosition);
                    }
                }

                /// <summary>
                /// Inits the before update.
                /// 물리 시뮬레이션 업데이트 시작 전에 호출한다. 충돌에 의하여 물리가 다른 물리에 영향을 받는다.
                /// 저번 업데이트 싸이클에서 누적된 sliding면을 초기화한다.
                /// </summary>
                public void InitBeforeUpdate()
                {
                    // Call before each cycle. It resets the sliding count for this object and all
                    // its descendants.
                    this.m_NumSlidings = 0;
                    for (int i = 0; i < this.m_Sons.Count; i++)
                    {
                        this.m_Sons[i].InitBeforeUpdate();
                    }
                }

                /// <summary>
                /// Ins my world space.
                /// 벡터를 회전만 시킨 공간
                /// </summary>
                /// <returns>The my world space.</returns>
                /// <param name="result">Result.</param>
                /// <param name="vec">Vec.</param>
                /// <param name="onlyrotation">If set to <c>true</c> onlyrotation.</param>
                public void IntoMyWorldSpace(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, bool onlyrotation)
                {
                    // Removes this object's position unless onlyrotation is set, then undoes its
                    // rotation. When onlyrotation is true the rotation reads result, not vec, so
                    // callers pass the same variable for both.
                    if (onlyrotation == false)
                    {
                        result = vec - this.m_ActualPosition;
                    }
                    ComputeRotation(ref result, ref result, ref this.m_ActualRotation, true);
                }

                /// <summary>
                /// Outs my world space.
                /// 벡터를 역회전시킨 공간
                /// </summary>
                /// <returns>The my world space.</returns>
                /// <param name="result">Result.</param>
                /// <param name="vec">Vec.</param>
                /// <param name="onlyrotation">If set to <c>true</c> onlyrotation.</param>
                public void OutMyWorldSpace(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec, bool onlyrotation)
                {
                    // Inverse of IntoMyWorldSpace: it rotates forward, then adds the position
                    // unless onlyrotation is set. Directions such as normals use true.
                    ComputeRotation(ref result, ref vec, ref this.m_ActualRotation, false);
                    if (onlyrotation == false)
                    {
                        result.Add(this.m_ActualPosition);
                    }
                }

                private void UpdateVelocity(StrTALDELORFixedPoint time)
                {
                    // Gravity acts only on root objects that are not user-controlled; s_G times
                    // m_GRatio times time is taken off the y velocity.
                    if (this.m_Parent == null)
                    {
                        if(this.m_UserControl == false)
                        {
                            this._Velocity.y.Add(-StrTALDELORFixedPoint.s_G * this.m_GRatio * time);
                        }
                    }

                    // 움직임 벡터 계산
                    ComputeActualVelocity();

                    // 분리력 계산
                    bool isSkip = false;
                    for (int i = 0; i < m_NumSlidings; ++i)
                    {
                        // Each stored normal whose dot product with the world velocity is negative
                        // has that component removed, then the speed is cut. Velocity (3,-4,0)
                        // against normal (0,1,0) becomes (3,0,0); a cut of 1 then leaves (2,0,0).
                        StrTALDELORFixedPoint dot = StrTALDELORFixedVector3.Dot(this.m_aSlidingNormals[i].m_Normal, this.m_ActualVelocity);

                        if (dot < StrTALDELORFixedPoint.s_Zero)
                        {
                            this.m_ActualVelocity.Sub(this.m_aSlidingNormals[i].m_Normal * dot);
                            StrTALDELORFixedPoint mag = m_ActualVelocity.Magnitude();
                            StrTALDELORFixedPoint frs = this.m_aSlidingNormals[i].m_ForceRemovalSpeed * time;

                            if (mag <= frs)
                            {
                                this.m_ActualVelocity = StrTALDELORFixedVector3.zero;
                            }
                            else
                            {
                                this.m_ActualVelocity.Mul((mag - frs) / mag);
                            }
                            isSkip = true;
                        }
                    }

                    // 월드 공간으로 환원
                    if (isSkip == true)
                    {
                        ComputeVelocityFromActualVelocity();
                    }

                    // Sons run after this object's actual velocity is final, because theirs is
                    // built from it.
                    for (int i = 0; i < m_Sons.Count; ++i)
                    {
                        this.m_Sons[i].UpdateVelocity(time);
                    }
                }

                /// <summary>
                /// 실제 물리 시물레이션 함수.
                /// </summary>
                public void Update(StrTALDELORFixedPoint time, bool force)
                {
                    // force runs the step even for a static or disabled object.
                    if (this.m_Static == true || this.m_Enabled == false)
                    {
                        if (force == false)
                        {
                            return;
                        }
                    }

                    // On a normal step the old values capture the state before moving, giving the
                    // sweep its start point. The first step instead sets them after the move.
                    if (m_BeforeFirstUpdate == false)
                    {
                        // 이전 움직임 속도와 이전 위치는 이전 위치와 월드 위치를 설정했을 때는 모두 False임. 그런데 나중에 True로 셋하고 이후 Update()가 호출되므로
                        // 현재 속도(시간)에 따른 움직임을 문제없이 계산 할 수 있다.
                        m_OldActualPosition = m_ActualPosition;
                        m_OldVelocity = this._Velocity;
                    }
                
                    // 중력, 저항, 유저입력에 따른 로컬 벡터를 계산한다.
                    UpdateVelocity(time);

                    // 이동 시키기
                    this._Position.Add(this._Velocity * time);

                    // 실제 월드 좌표를 계산한다.
                    if (this.m_Parent == null)
                    {
                        m_ActualPosition = m_Position;
                        m_ActualRotation = m_Rotation;
                    }
                    else
                    {
                        StrTALDELORFixedVector3 p = this._Position;

                        CLHSPhysicsObject2D.ComputeRotation(ref p, ref this._Position, ref m_Parent.m_ActualRotation, false);
                        m_ActualPosition = this.m_Parent.m_ActualPosition + p;
                        m_ActualRotation = this.m_Parent.m_ActualRotation + this.m_Rotation;
                    }
                
                    // On the first step after construction or teleport, old equals new, so
                    // collision sees no movement.
                    if (m_BeforeFirstUpdate == true)
                    {
                        m_OldActualPosition = m_ActualPosition;
                        m_OldVelocity = _Velocity;
                        m_BeforeFirstUpdate = false;
                    }

                    // 실제 rectangle을 정한다.
                    switch(m_ShapeType)
                    {
                        case EShapeType.SHAPE_RECTANGLE:
                            m_ActualRectangle.Set(m_Rectangle.x + m_ActualPosition.x, m_Rectangle.y + m_ActualPosition.y, m_Rectangle.width, m_Rectangle.height);
                            break;
                        case EShapeType.SHAPE_CIRCLE:
                            m_ActualRectangle.Set(m_ActualPosition.x - _Radius, m_ActualPosition.y - _Radius, _Radius * 2, _Radius * 2);
                            break;
                        case EShapeType.SHAPE_SPHERE:
                            break;
                        default:
                            break;
                    }

                    for(int i = 0;i < m_Sons.Count;++i)
                    {
                        this.m_Sons[i].Update(time, force);
                    }
                }
                
                /// <summary>
                /// 현재 벡터 기준으로 ActualVelocity를 계산한다.
                /// </summary>
                /// <param name="result">Result.</param>
                /// <param name="vec">Vec.</param>
                private void _ComputeActualVelocity(ref StrTALDELORFixedVector3 result, ref StrTALDELORFixedVector3 vec)
                {
                    // A root copies the local velocity. A son adds its rotated local velocity to
                    // the parent's actual velocity: parent (1,0,0) and son (0,2,0) with no
                    // rotation give (1,2,0).
                    if (this.m_Parent == null)
                    {
                        result = vec;
                    }
                    else
                    {
                        StrTALDELORFixedVector3 v = vec;
                        CLHSPhysicsObject2D.ComputeRotation(ref v, ref vec, ref this.m_Parent.m_ActualRotation, false);
                        result = this.m_Parent.m_ActualVelocity + v;
                    }
                }

                public void ComputeActualVelocity()
                {
                    // Must run after the parent's actual velocity is up to date.
                    _ComputeActualVelocity(ref m_ActualVelocity, ref _Velocity);
                }

                public void ComputePositionFromActualPosition()
                {
                    // A son's local position is not changed, so for a son this has no effect.
                    if (this.m_Parent == null)
                    {
                        this._Position = this.m_ActualPosition;
                    }
                }

                public void ComputeVelocityFromActualVelocity()
                {
                    // Same root-only rule as ComputePositionFromActualPosition.
                    if (this.m_Parent == null)
                    {
                        this._Velocity = this.m_ActualVelocity;
                    }
                }

                /// <summary>
                /// 부모와의 연결을 끊는다.
                /// </summary>
                public void DelParentLink()
                {
                    // Does nothing for a root.
                    if (this.m_Parent != null)
                    {
                        this.m_Parent.DelSon(this);
                    }
                }

                public void AddSon(CLHSPhysicsObject2D son)
                {
                    // Detaches the son from any earlier parent first, so a son belongs to one
                    // parent; Contains prevents duplicate entries.
                    son.DelParentLink();

                    if (this.m_Sons.Contains(son) == false)
                    {
                        this.m_Sons.Add(son);
                    }

                    son.m_Parent = this;
                }

                public void DelSon(CLHSPhysicsObject2D son)
                {
                    // Ignores a son that is not linked to this object.
                    if (son.m_Parent != this)
                    {
                        return;
                    }

                    this.m_Sons.Remove(son); // 이 값에 null이 들어갈 수 있으므로 확실히 연결된 노드를 삭제하기 위하여 뒤에서 값을 설정
                    son.m_Parent = null;
                }

                /// <summary>
                /// 현재 셋한 위치에 대하여 이전 간격에 대한 가속도(점프가속도 등)만 계산한다.
                /// </summary>
                private void RollBackVelocity()
                {
                    // Restores only the start-of-step velocity, recursively. A static or disabled
                    // object returns before reaching its sons.
                    if(m_Static ||m_Enabled == false)
                    {
                        return;
                    }

                    _Velocity = m_OldVelocity;

                    for (int i = 0; i < m_Sons.Count; ++i)
                    {
                        m_Sons[i].RollBackVelocity();
                    }
                }

                /// <summary>
                /// 현재 셋한 위치와, 가속도를 모두 이전값으로 롤백한다.
                /// </summary>
                public void RollBack()
                {
                    if (m_Static || m_Enabled == false)
                    {
                        return;
                    }

                    // Restores position, for roots only, and velocity. Rotation and the actual
                    // velocity are left as they are.
                    m_ActualPosition = m_OldActualPosition;
                    ComputePositionFromActualPosition();
                    _Velocity = m_OldVelocity;

                    for (int i = 0; i < m_Sons.Count; ++i)
                    {
                        m_Sons[i].RollBack();
                    }
                }

                /// <summary>
                /// Rolls this object back and re-runs its step for time, unless it is static,
                /// disabled or one of the two exceptions.
                /// </summary>
                public void RollBackAndUpdateWithExcepts(StrTALDELORFixedPoint time, CLHSPhysicsObject2D except1, CLHSPhysicsObject2D except2)
                {
                    if (m_Static || m_Enabled == false)
                    {
                        return;
                    }

                    // An excepted object returns before its own sons are visited by this loop.
                    if(this == except1 || this == except2)
                    {
                        return;
                    }

                    RollBack();

                    // Update also steps the sons, and the loop below then rolls back and steps
                    // each son again through this method.
                    Update(time, false);

                    for (int i = 0; i < m_Sons.Count; ++i)
                    {
                        m_Sons[i].RollBackAndUpdateWithExcepts(time, except1, except2);
                    }
                }

                public void AddSlidingNormal(StrTALDELORFixedVector3 normal, StrTALDELORFixedPoint forceremovalspeed)
                {
                    // Extra normals beyond capacity are dropped without notice.
                    if(m_NumSlidings >= c_MaxSlidings)
                    {
                        return;
                    }

                    m_aSlidingNormals[m_NumSlidings].m_Normal = normal;
                    m_aSlidingNormals[m_NumSlidings].m_ForceRemovalSpeed = forceremovalspeed;
                    m_NumSlidings++;
                }

                public void GetSnapShot(StringBuilder strbuilder)
                {
                    // Appends one line with local and world position, velocity, rotation and
                    // rectangle; each local value is followed by its world counterpart after a
                    // slash.
                    strbuilder.AppendFormat("Name:{0}     Pos:{1},{2},{3} / {4},{5},{6}     Vel:{7},{8},{9} / {10},{11},{12}     Rot:{13},{14},{15} / {16},{17},{18}     Rect {19},{20},{21},{22} / {23},{24},{25},{26}\r\n",
                        m_Nickname,
                        _Position.x, _Position.y, _Position.z, m_ActualPosition.x, m_ActualPosition.y, m_ActualPosition.z,
                        m_Velocity.x, m_Velocity.y, m_Velocity.z, m_ActualVelocity.x, m_ActualVelocity.y, m_ActualVelocity.z,
                        m_Rotation.x, m_Rotation.y, m_Rotation.z, m_ActualRotation.x, m_ActualRotation.y, m_ActualRotation.z,
                        m_Rectangle.x, m_Rectangle.y, m_Rectangle.width, m_Rectangle.height, m_ActualRectangle.x, m_ActualRectangle.y, m_ActualRectangle.width, m_ActualRectangle.height);

                    // Depth-first, so each son's line follows its parent's.
                    for(int i = 0; i < m_Sons.Count; ++i)
                    {
                        m_Sons[i].GetSnapShot(strbuilder);
                    }
                }
            #endregion
        #endregion
	}
}
