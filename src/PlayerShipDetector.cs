/*
 * Extends the ship detector so that, each frame before the base update, the visible target-area
 * mesh follows the calibrated radius and the owner's attack angle.
 */
using UnityEngine;

public class PlayerShipDetector : ShipDetector
{
	[SerializeField]
	private CircularMesh m_TargetArea;
	private float m_TargetAreaSize;
	private float m_TargetAngle;
	private float m_TargetAreaRadius;

	public void SetColor(Color color)
	{
		// The alpha is always forced to 0.4, whatever alpha the caller passed.
		color.a = 0.4f;
		m_TargetArea.GradientColor = color;
	}

	public void Calibrate(float radius)
	{
		m_TargetAreaRadius = radius;
	}

	protected override void Update()
	{
		// Mesh properties are assigned only when they differ from the stored values.
		if (m_TargetArea.Radius != m_TargetAreaRadius)
		{
			m_TargetArea.Radius = m_TargetAreaRadius;
		}

		if (m_TargetArea.Angle != Owner.AttackAngle)
		{
			m_TargetArea.Angle = Owner.AttackAngle;
			// For example, an attack angle of 60 gives an angle offset of 90 - 30 = 60.
			m_TargetArea.AngleOffset = 90 - Owner.AttackAngle / 2;
		}

		base.Update();
	}

    public override void ResetShipTarget()
    {
        base.ResetShipTarget();
    }
}
