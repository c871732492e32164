using UnityEngine;

public class FollowCharacter : MonoBehaviour
{
	[SerializeField] private Transform target;
	[SerializeField] private float rotationDamping; // скорость вращения камеры
	[SerializeField] private float heightDamping; // скорость высоты камеры
	[SerializeField] private float distance = 10.0f; // расстояние до цели, до которого
	[SerializeField] private float height = 5.0f; // высота и угол наклона камеры
	
	private void Start()
	{
	}

	/// <summary>
	/// LateUpdate runs after the target has moved this frame, so the camera trails the target's
	/// final pose.
	/// </summary>
	private void LateUpdate()
	{
		// Unity's bool check also treats a destroyed target as missing.
		if (!target) return;
		float wantedRotationAngle = target.eulerAngles.y;
		
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y; // вращение камеры по вертикальной оси
		float currentHeight = transform.position.y;

		// Damping times deltaTime is the lerp fraction: 2 × 0.016 moves about 3% of the remaining
		// gap per frame. Zero damping freezes that axis.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		// текущий высота = последовательность (последовательность высоты , желаемая высота, скорость изменения, секунда между последними изменениями)
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

		// Start at the target, step back distance along the damped yaw, then override only the
		// height.
		transform.position  = target.position; // место положения камеры
		transform.position -= currentRotation * Vector3.forward * distance; // расстояние до цели, на расстоянии 10 единиц его сзади
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		transform.LookAt(target);

	}
}
