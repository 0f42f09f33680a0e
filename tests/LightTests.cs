/*
 * Tests of lighting, which build light actions and controllers with HeldWorld's Make and read back
 * Shader globals or a material vector. The first test applies keyed settings either at once or
 * blended over a duration. The second checks the values the controllers publish after a frame, and
 * the specialty-light switch.
 */
using Norvonor.FlowerGates;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Highway;
using Norvonor.LPEngine.Lights;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class LightTests : HeldWorld
    {
        [Fact]
        public void LightActionsSetAndFadeTheKeyedSettingIntoTheShaderGlobals()
        {
            Boot();
            Make<LightChangeAction>(("_lightSettingKey", "day")).DoAction();
            Assert.Equal(Color.white, Shader.GetGlobalColor("MAIN_LIGHT_COLOR"));
            Assert.Equal(Color.blue, Shader.GetGlobalColor("SKY_COLOR"));
            Assert.Equal(100f, Shader.GetGlobalFloat("SKY_GRADIENT_SCALE"));

            // A one-second blend to night: at half time the main light's red channel sits between
            // 0.4 and 0.6, while blue stays at 1.
            var toNight = Make<LightTransitionAction>(("_lightSettingKey", "night"), ("_duration", 1f));
            toNight.DoAction();
            Run(0.5f);
            var halfway = Shader.GetGlobalColor("MAIN_LIGHT_COLOR");
            Assert.InRange(halfway.r, 0.4f, 0.6f);
            Assert.Equal(1f, halfway.b);
            // A day blend started while night is still running does not replace it. After another
            // 0.6 seconds the night values are in place: a blue main light and a black sky.
            Make<LightTransitionAction>(("_lightSettingKey", "day"), ("_duration", 1f)).DoAction();
            Run(0.6f);
            Assert.Equal(Color.blue, Shader.GetGlobalColor("MAIN_LIGHT_COLOR"));
            Assert.Equal(Color.black, Shader.GetGlobalColor("SKY_COLOR"));

            // An instant change issued during a running blend wins, and the light still reads
            // white a second later. Applying "dusk" leaves the main light white.
            toNight.DoAction();
            UnityHost.Step();
            Make<LightChangeAction>(("_lightSettingKey", "day")).DoAction();
            Run(1f);
            Assert.Equal(Color.white, Shader.GetGlobalColor("MAIN_LIGHT_COLOR"));
            Make<LightChangeAction>(("_lightSettingKey", "dusk")).DoAction();
            Assert.Equal(Color.white, Shader.GetGlobalColor("MAIN_LIGHT_COLOR"));
        }

        [Fact]
        public void LightControllersPublishTheirValuesEachFrame()
        {
            Boot();
            var lamp = new GameObject("Lamp").transform;
            Make<PointLightController>(("_lightTransform", lamp), ("_color", Color.red));
            Make<ConeLightController>(("_lightOrigin", lamp), ("_lightColor", Color.red), ("_dropoff", 3f), ("_lateralDropoff", 4f));
            var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // A unit cube centred at (1, 1, 1) has its minimum corner at 1 - 0.5 = 0.5 on each
            // axis, the value later read from the material.
            box.transform.position = new Vector3(1f, 1f, 1f);
            var material = new Material(Shader.Find("Bounds"));
            Make<BoundsFromCube>(("_collider", box.GetComponent<BoxCollider>()), ("_material", material));
            var player = new GameObject("Player").transform;
            var camera = new GameObject("Camera").transform;
            camera.position = new Vector3(0f, 2f, -5f);
            Make<CutawayController>(("_player", player), ("_camera", camera), ("_maxRadius", 1.5f));
            Make<LightChangeAction>(("_lightSettingKey", "day")).DoAction();
            Assert.Equal(1f, Shader.GetGlobalFloat("_PointLightEnabled"));
            Assert.Equal(1f, Shader.GetGlobalFloat("_ConeLightIsEnabled"));

            lamp.position = new Vector3(3f, 4f, 5f);
            UnityHost.Step();
            Assert.Equal(new Vector4(3f, 4f, 5f, 0f), Shader.GetGlobalVector("_PointLightPosition"));
            Assert.Equal(Color.red, Shader.GetGlobalColor("_PointLightColor"));
            Assert.Equal(3f, Shader.GetGlobalFloat("_ConeLightDropoff"));
            Assert.Equal(4f, Shader.GetGlobalFloat("_ConeLightLateralDropoff"));
            Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0f), material.GetVector("_BoundsOrigin"));
            Assert.Equal(1f, Shader.GetGlobalFloat("_CutawayIsEnabled"));
            // The player sits at the origin, so the published direction to the camera equals the
            // camera's position, (0, 2, -5).
            Assert.Equal(new Vector4(0f, 2f, -5f, 0f), Shader.GetGlobalVector("_CutawayDirectionToCam"));

            // Enabling the cone light through this action also turns the point light off.
            Make<SetSpecialtyLightsAction>(("_isConeLightEnabled", true)).DoAction();
            Assert.Equal(0f, Shader.GetGlobalFloat("_PointLightEnabled"));
            Assert.Equal(1f, Shader.GetGlobalFloat("_ConeLightIsEnabled"));
        }
    }
}
