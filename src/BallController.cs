/*
 * Moves a ball in one of three modes: held at an offset on another transform, sampled along a
 * trajectory each frame, or left to physics after Hit. Update advances and samples the trajectory,
 * and LateUpdate then pins a held ball to its holder and keeps the shadow under the ball at a
 * fixed height. UpdateScale, given the field camera, enlarges only the visible mesh so the ball
 * never looks smaller than a minimum on-screen radius.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
	private const float shadowHeight = 0.025f;

	public System.Action OnSweetSpot = delegate{ };

	public float TrajectoryTime
	{
		get { return trajectoryTimeValue; }
		private set { trajectoryTimeValue = value; }
	}

	private State state;
	private Transform attach;
	public Vector3 attachOffset;

	private ITrajectory trajectory;
	private Transform trajectoryTransform;
	public float trajectoryScale = 1.0f;

	public GameObject ballShadow;
	public Renderer mesh;

	public CameraControllerTarget cameraControllerTarget;

	public TrailRenderer ballTrailRenderer;

	public float minScreenRadius;
	public float battingMinScreenRadius;
	public float defaultMinScreenRadius;

	private float trajectoryTimeValue;

	public void Attach(Transform attach, Vector3 offset)
	{
		state = State.Attached;
		this.attach = attach;
		attachOffset = offset;

		rigidbody.isKinematic = true;

		ballShadow.SetActive(false);

		ballTrailRenderer.enabled = false;
	}

	public void Detach()
	{
		state = State.None;
		attach = null;
		attachOffset = Vector3.zero;

		ballShadow.SetActive(true);
	}

	public void PlayTrajectory(ITrajectory trajectory)
	{
		PlayTrajectory(Time.time, trajectory);
	}

	public void PlayTrajectory(float startTime, ITrajectory trajectory)
	{
		PlayTrajectory(startTime, trajectory, RenderObjectController.instance.field.virtualTransform);
	}

	public void PlayTrajectory(float startTime, ITrajectory trajectory, Transform transform)
	{
		state = State.Trajectory;
		attach = null;
		attachOffset = Vector3.zero;

		this.trajectory = trajectory;
		trajectoryTransform = transform;

		rigidbody.isKinematic = true;

		ballShadow.SetActive(true);

		// Starting from the elapsed time lets a trajectory that began in the past resume
		// mid-flight; a startTime 0.2 s ago gives TrajectoryTime 0.2 before sampling.
		TrajectoryTime = (Time.time - startTime);

		SampleTrajectory();
	}

	public void PauseTrajectory()
	{
		// SampleTrajectory checks only the sign, so zero freezes the clock and other positive
		// values do not change the speed.
		trajectoryScale = 0.0f;
	}

	public void ResumeTrajectory()
	{
		trajectoryScale = 1.0f;
	}

	public void ClearTrajectory()
	{
		state = State.None;

		trajectory = null;
		trajectoryTransform = null;
	}

	public void PlayBallTrajectory(BallTrajectory bt)
	{
		PlayTrajectory(Time.time, bt, null);
	}

	public void UpdateScale(FieldCamera camera)
	{
		if(state == State.Attached)
		{
			mesh.transform.localPosition = Vector3.zero;
			mesh.transform.localRotation = Quaternion.identity;
			mesh.transform.localScale = Vector3.one;
			return;
		}

		float ppu = camera.GetPixelsPerWorldUnit(transform.position);
		float ballScaleZ = transform.localScale.z;
		// r is the ball's scale in on-screen pixels; a z scale of 0.07 at 100 pixels per unit
		// gives r = 7, so a minScreenRadius of 14 doubles the mesh.
		float r = ballScaleZ * ppu;

		float scale = Mathf.Max(1.0f, minScreenRadius / r);
		mesh.transform.localScale = Vector3.one * scale;

		// Offset it so it appears anchored to the bottom.

		if(scale > 1.0f)
		{
			Vector3 position = transform.position;
			// Lifting by half the extra size keeps the enlarged mesh's bottom level with the real
			// ball's bottom; a z scale of 0.07 at scale 2 lifts it by 0.035.
			position.y += ballScaleZ * (scale - 1.0f) * 0.5f;

			mesh.transform.position = position;
			mesh.transform.rotation = transform.rotation;
		}
		else
		{
			mesh.transform.localPosition = Vector3.zero;
			mesh.transform.localRotation = Quaternion.identity;
		}
	}

	private void SampleTrajectory()
	{
		if(trajectoryScale > 0.0f)
		{
			TrajectoryTime += Time.deltaTime;
		}

		// Closed trajectories other than pitches stop just before their end time t1, so the ball
		// holds the last point; pitches may sample past it.
		if(trajectory is ClosedTrajectory && !(trajectory is PitchTrajectory))
		{
			ClosedTrajectory ct = trajectory as ClosedTrajectory;
			TrajectoryTime = Mathf.Min(TrajectoryTime, ct.t1 - 0.001f);
		}

		Vector3 p = trajectory.GetPosition(TrajectoryTime);

		// With a null transform, as PlayBallTrajectory passes, the sampled point is used as a
		// world position.
		if(trajectoryTransform != null)
		{
			p = trajectoryTransform.TransformPoint(p);
		}

		transform.position = p;
	}

	public void Hit(Vector3 velocity)
	{
		state = State.RigidBody;

		rigidbody.isKinematic = false;
		rigidbody.velocity = velocity;
	}

	void OnEnable()
	{
		if(ballShadow != null)
		{
			ballShadow.SetActive(state != State.Attached);
		}
	}

	void OnDisable()
	{
		if(ballShadow != null)
		{
			ballShadow.SetActive(false);
		}
	}
	
	void Update()
	{
		if(state == State.Trajectory)
		{
			if(trajectory != null)
			{
				SampleTrajectory();
			}
		}
	}

	void LateUpdate()
	{
		if(state == State.Attached && attach != null)
		{
			transform.position = attach.TransformPoint(attachOffset);
			transform.rotation = attach.rotation;
		}

		if(ballShadow.activeSelf)
		{
			Vector3 shadowPosition = transform.position;
			shadowPosition.y = shadowHeight;
			ballShadow.transform.position = shadowPosition;
		}
	}

	private enum State
	{
		None = 0,
		Trajectory,
		RigidBody,
		Attached,
	}
}
