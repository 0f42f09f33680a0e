/*
 * Each frame, including in edit mode because of ExecuteInEditMode, pushes one cone light's shape,
 * color and optional texture projection into global shader properties. Update reads position,
 * forward direction and rotation from the assigned origin transform and hands them, with the
 * serialized values, to UpdateConeSettings and then UpdateProjectionSettings. Since the properties
 * are global, multiple enabled cone controllers overwrite each other, and the last to update in a
 * frame decides what the shader sees. With no origin assigned nothing is written.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Lights
{
	/// <summary>
	/// Controls the visibility settings for a cone of light using
	/// a post processing shader.
	/// </summary>
	[ExecuteInEditMode]
	public class ConeLightController : MonoBehaviour
	{
		/// <summary>
		/// Shader properties to control the light settings.
		/// </summary>
		private const string LIGHT_MIN_PNAME = "_ConeLightMin";
		private const string LIGHT_MAX_PNAME = "_ConeLightMax";
		private const string LIGHT_LENGTH_PNAME = "_ConeLightLength";
		private const string LIGHT_SOURCE_POS_PNAME = "_ConeLightSourcePos";
		private const string LIGHT_DIRECTION_PNAME = "_ConeLightDirection";
		private const string LIGHT_COLOR_PNAME = "_ConeLightColor";
		
		private const string DROPOFF_PNAME = "_ConeLightDropoff";
		private const string LAT_DROPOFF_PNAME = "_ConeLightLateralDropoff";
		private const string DROPOFF_STEPS_PNAME = "_ConeLightDropoffSteps";

		/// <summary>
		/// Shader properties to control the light projection settings.
		/// </summary>
		private const string PROJECTION_ENABLED_PNAME = "_ConeLightProjectionEnabled";
		private const string PROJECTION_ALPHA_PNAME = "_ConeLightProjectionAlpha";
		private const string PROJECTION_TEXTURE_PNAME = "_ConeLightProjectionTexture";
		private const string PROJECTION_ROTATION_PNAME = "_ConeLightProjectionRotation";
		private const string PROJECTION_UV_PNAME = "_ConeLightProjectionUv";
		
		// Shader property ids.
		private static readonly int LIGHT_MIN = Shader.PropertyToID(LIGHT_MIN_PNAME);
		private static readonly int LIGHT_MAX = Shader.PropertyToID(LIGHT_MAX_PNAME);
		private static readonly int LIGHT_LENGTH = Shader.PropertyToID(LIGHT_LENGTH_PNAME);
		private static readonly int LIGHT_SOURCE_POS = Shader.PropertyToID(LIGHT_SOURCE_POS_PNAME);
		private static readonly int LIGHT_DIRECTION = Shader.PropertyToID(LIGHT_DIRECTION_PNAME);
		private static readonly int LIGHT_COLOR = Shader.PropertyToID(LIGHT_COLOR_PNAME);
		private static readonly int LAT_DROPOFF = Shader.PropertyToID(LAT_DROPOFF_PNAME);
		private static readonly int DROPOFF = Shader.PropertyToID(DROPOFF_PNAME);
		private static readonly int DROPOFF_STEPS = Shader.PropertyToID(DROPOFF_STEPS_PNAME);
		private static readonly int PROJECTION_ENABLED = Shader.PropertyToID(PROJECTION_ENABLED_PNAME);
		private static readonly int PROJECTION_ALPHA = Shader.PropertyToID(PROJECTION_ALPHA_PNAME);
		private static readonly int PROJECTION_TEXTURE = Shader.PropertyToID(PROJECTION_TEXTURE_PNAME);
		private static readonly int PROJECTION_ROTATION = Shader.PropertyToID(PROJECTION_ROTATION_PNAME);
		private static readonly int PROJECTION_UV = Shader.PropertyToID(PROJECTION_UV_PNAME);
		
		
		[SerializeField] private float _minRadius;
		[SerializeField] private float _maxRadius;
		[SerializeField] private float _coneLength;
		[SerializeField] private float _dropoff;
		[SerializeField] private float _lateralDropoff;
		/// <summary>
		/// Written through SetGlobalInt, unlike the other shape values, which are sent as floats.
		/// </summary>
		[SerializeField] private int _dropOffSteps;

		[SerializeField] private Color _lightColor;
		/// <summary>
		/// Its world position, forward vector and Euler rotation drive the light each frame; while
		/// it is null every update is skipped.
		/// </summary>
		[SerializeField] private Transform _lightOrigin;
		
		[Header("Projection:")]
		[SerializeField] private bool _projectionEnabled;
		[Range(0,1)]
		[SerializeField] private float _projectionAlpha;
		[SerializeField] private Texture _projectionTexture;
		/// <summary>
		/// The four components are passed to the shader unchanged; the default is (0, 0, 1, 1).
		/// </summary>
		[SerializeField] private Vector4 _projectionUv = new Vector4(0f, 0f, 1f, 1f);
		
		/// <inheritdoc />
		private void Update()
		{
			// Returning early keeps the last written globals, so clearing the origin freezes the
			// light rather than hiding it.
			if (_lightOrigin == null)
			{
				return;
			}
			UpdateConeSettings(_minRadius, _maxRadius, _coneLength, 
				_dropoff, _lateralDropoff, _dropOffSteps, 
				_lightOrigin.position, _lightOrigin.forward, _lightColor);
			
			// The value passed as the rotation argument is the origin's rotation converted to
			// Euler angles in degrees, each component in the range 0 to 360.
			UpdateProjectionSettings(_projectionEnabled, _projectionAlpha, 
				_projectionTexture, _lightOrigin.rotation.eulerAngles, _projectionUv);
		}

		/// <summary>
		/// Updates the cone light shape settings.
		/// </summary>
		private void UpdateConeSettings( float min, float max, float length, 
			float dropoff, float lDropoff, int dropoffSteps,
			Vector3 pos, Vector3 dir, Color color)
		{
			// Update settings
			Shader.SetGlobalFloat(LIGHT_MIN, min);
			Shader.SetGlobalFloat(LIGHT_MAX, max);
			Shader.SetGlobalFloat(LIGHT_LENGTH, length);
			Shader.SetGlobalFloat(DROPOFF, dropoff);
			Shader.SetGlobalFloat(LAT_DROPOFF, lDropoff);
			Shader.SetGlobalInt(DROPOFF_STEPS, dropoffSteps);
			
			// Update pos, dir, and color
			Shader.SetGlobalVector(LIGHT_SOURCE_POS, pos);
			// Direction is the origin's forward vector, which Unity keeps at unit length.
			Shader.SetGlobalVector(LIGHT_DIRECTION, dir);
			Shader.SetGlobalColor(LIGHT_COLOR, color);
		}

		/// <summary>
		/// Updates the projection settings of the cone.
		/// </summary>
		/// <param name="isEnabled">Is the projection enabled</param>
		/// <param name="alpha">What is the projection alpha maximum</param>
		/// <param name="texture">What is the projection texture</param>
		private void UpdateProjectionSettings(bool isEnabled, float alpha, Texture texture, Vector3 cameraRotation, Vector4 uv)
		{
			// The enabled flag is written as 1 or 0 on every call, even when the early return
			// below skips the rest.
			Shader.SetGlobalFloat(PROJECTION_ENABLED, isEnabled ? 1 : 0);
			if (!isEnabled)
			{
				return;
			}
			// Alpha, texture, rotation and UV are only written while projection is enabled, so
			// disabling it leaves their previous values in the globals.
			Shader.SetGlobalFloat(PROJECTION_ALPHA, alpha);
			Shader.SetGlobalTexture(PROJECTION_TEXTURE, texture);			
			Shader.SetGlobalVector(PROJECTION_ROTATION, cameraRotation);			
			Shader.SetGlobalVector(PROJECTION_UV, uv);			
		}
	}
}
