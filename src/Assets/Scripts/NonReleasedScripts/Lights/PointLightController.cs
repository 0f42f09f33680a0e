/*
 * Each frame, including in edit mode because of ExecuteInEditMode, copies the serialized light
 * settings into global shader properties so that any shader reading these names sees one point
 * light. Property IDs are resolved once in static fields, and UpdateColors writes the position
 * from the assigned transform along with color, intensity, radii and dropoff values. Because the
 * values are global, several enabled controllers overwrite one another and the last Update to run
 * in a frame wins. Nothing is written while no transform is assigned.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Lights
{
	/// <summary>
	/// Controls the visibility settings for a point light using
	/// a post processing shader.
	/// </summary>
	[ExecuteInEditMode]
	public class PointLightController : MonoBehaviour
	{
		/// <summary>
		/// Shader properties to control the light settings.
		/// </summary>
		private const string POINT_LIGHT_POS_PNAME = "_PointLightPosition";
		/// <summary>
		/// These names must match the property names declared in the shader exactly; a global set
		/// under a name no shader declares has no visible effect.
		/// </summary>
		private const string POINT_LIGHT_COLOR_PNAME = "_PointLightColor";
		private const string POINT_LIGHT_INTENSITY_PNAME = "_PointLightIntensity";
		private const string POINT_LIGHT_HARD_RADIUS_PNAME = "_PointLightHardRadius";
		private const string POINT_LIGHT_DROPOFF_RADIUS_PNAME = "_PointLightDropoffRadius";
		private const string POINT_LIGHT_DROPOFF_INTENSITY_PNAME = "_PointLightDropOffIntensity";
		private const string POINT_LIGHT_DROPOFF_EDGE_PNAME = "_PointLightDropOffEdge";
		private const string POINT_LIGHT_NOISE_ENABLED_PNAME = "_PointLightNoiseEnabled";
		private const string POINT_LIGHT_HARD_RADIUS_NOISE_PNAME = "_PointLightHardRadiusNoise";
		private const string POINT_LIGHT_DROPOFF_RADIUS_NOISE_PNAME = "_PointLightDropOffRadiusNoise";
		private const string POINT_LIGHT_HARD_RADIUS_INTENSITY_NOISE_PNAME = "_PointLightHardRadiusIntensityNoise";
		private const string POINT_LIGHT_DROPOFF_INTENSITY_NOISE_PNAME = "_PointLightDropOffIntensityNoise";

		// Shader property ids
		private static readonly int _pointLightPosition = Shader.PropertyToID(POINT_LIGHT_POS_PNAME);
		/// <summary>
		/// Resolving each name to an int once per type avoids a string lookup on every SetGlobal
		/// call made in Update.
		/// </summary>
		private static readonly int _pointLightColor = Shader.PropertyToID(POINT_LIGHT_COLOR_PNAME);
		private static readonly int _pointLightIntensity = Shader.PropertyToID(POINT_LIGHT_INTENSITY_PNAME);
		private static readonly int _PointLightHardRadius = Shader.PropertyToID(POINT_LIGHT_HARD_RADIUS_PNAME);
		private static readonly int _pointLightDropoffRadius = Shader.PropertyToID(POINT_LIGHT_DROPOFF_RADIUS_PNAME);
		private static readonly int _pointLightDropOffIntensity = Shader.PropertyToID(POINT_LIGHT_DROPOFF_INTENSITY_PNAME);
		private static readonly int _pointLightDropOffEdge = Shader.PropertyToID(POINT_LIGHT_DROPOFF_EDGE_PNAME);
		private static readonly int _pointLightNoiseEnabled = Shader.PropertyToID(POINT_LIGHT_NOISE_ENABLED_PNAME);
		private static readonly int _pointLightHardRadiusNoise = Shader.PropertyToID(POINT_LIGHT_HARD_RADIUS_NOISE_PNAME);
		private static readonly int _pointLightDropOffRadiusNoise = Shader.PropertyToID(POINT_LIGHT_DROPOFF_RADIUS_NOISE_PNAME);
		private static readonly int _pointLightHardRadiusIntensityNoise = Shader.PropertyToID(POINT_LIGHT_HARD_RADIUS_INTENSITY_NOISE_PNAME);
		private static readonly int _pointLightDropOffIntensityNoise = Shader.PropertyToID(POINT_LIGHT_DROPOFF_INTENSITY_NOISE_PNAME);
		
		
		/// <summary>
		/// Supplies the world position written each frame; while it is null, UpdateColors returns
		/// before any global is set.
		/// </summary>
		[SerializeField] Transform _lightTransform;
		[SerializeField] Color _color;
		[SerializeField] float _hardRadius = 1f;
		[SerializeField] float _dropoffRadius;
		/// <summary>
		/// Range only constrains the inspector slider; a value assigned from code is passed to the
		/// shader unclamped.
		/// </summary>
		[Range(0,1)]
		[SerializeField] float _intensity = 1f;
		[Range(0,1)]
		[SerializeField] float _dropoffIntensity = 1f;
		[SerializeField] float _dropoffEdge;
		
		[Header("NOISE STUFF")]
		[SerializeField] bool _noiseEnabled;
		[SerializeField] Vector3 _hardRadiusNoise;
		[SerializeField] Vector3 _hardRadiusIntensityNoise;
		[SerializeField] Vector3 _dropOffIntensityNoise;
		
		
		
		/// <inheritdoc />
		private void Update()
		{
			UpdateColors();
		}

		/// <summary>
		/// Updates the light shape settings.
		/// </summary>
		private void UpdateColors()
		{
			// Returning early leaves the globals at whatever values were last written, so the
			// light does not switch off when the transform is cleared.
			if (_lightTransform == null)
			{
				return;
			}
			
			// VECTORS and COLORS
			Shader.SetGlobalVector(_pointLightPosition, _lightTransform.position);
			Shader.SetGlobalColor(_pointLightColor, _color);

			// FLOATS
			Shader.SetGlobalFloat(_pointLightIntensity, _intensity);
			Shader.SetGlobalFloat(_PointLightHardRadius, _hardRadius);
			Shader.SetGlobalFloat(_pointLightDropoffRadius, _dropoffRadius);
			Shader.SetGlobalFloat(_pointLightDropOffIntensity, _dropoffIntensity);
			Shader.SetGlobalFloat(_pointLightDropOffEdge, _dropoffEdge);

			// NOISE CONFIGURATION
			Shader.SetGlobalFloat(_pointLightNoiseEnabled, _noiseEnabled?1:0);
			// The flag above is written as 1 or 0 every frame, but the three noise vectors are
			// only written while noise is enabled, so turning it off leaves their last values in
			// place.
			if (_noiseEnabled)
			{
				Shader.SetGlobalVector(_pointLightHardRadiusNoise, _hardRadiusNoise);
				Shader.SetGlobalVector(_pointLightHardRadiusIntensityNoise, _hardRadiusIntensityNoise);
				Shader.SetGlobalVector(_pointLightDropOffIntensityNoise, _dropOffIntensityNoise);
			}
		}
	}
}
