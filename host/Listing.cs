// The renderer's place: a text listing of what the player would see on the screen.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns the live scene into text: which UI elements and pieces are on screen and in what
    /// state.
    /// </summary>
    static class Listing
    {
        /// <summary>
        /// Components of type T on every scene object active in the hierarchy. Disabled Behaviours
        /// are dropped, while components that are not Behaviours, such as Transform, always pass.
        /// </summary>
        internal static IEnumerable<T> Active<T>() where T : Component =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).Where(c => !(c is Behaviour b) || b.enabled);

        // The event system object and the raycasters above a button let presses through.
        internal static bool InputOn(Component c)
        {
            if (!Scene.eventSystem.activeInHierarchy) return false;
            // Walks from the component itself up to the root. A disabled GraphicRaycaster at any
            // level blocks the press; a missing raycaster does not.
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && !r.enabled) return false;
            return true;
        }

        internal static string Screen()
        {
            var s = new StringBuilder("-- screen --\n");
            // Empty texts are skipped, and line breaks become " / " so each text stays on one
            // listing line.
            foreach (var text in Active<Text>())
                if (!string.IsNullOrEmpty(text.text)) s.Append($"text {text.gameObject.name}: {text.text.Replace("\n", " / ")}\n");
            // Each button shows its sprite name if it has one, and is flagged when it is not
            // interactable or when its normal colour's alpha is below 1.
            foreach (var button in Active<Button>())
                s.Append($"button {button.gameObject.name}{(button.image != null && button.image.sprite != null ? ": " + button.image.sprite.name : "")}{(button.IsInteractable() ? "" : " (not interactable)")}{(button.colors.normalColor.a < 1 ? " (dimmed)" : "")}\n");
            foreach (var slider in Active<Slider>())
                s.Append($"slider {slider.gameObject.name}: {slider.value:0.###}\n");
            foreach (var toggle in Active<Toggle>())
                s.Append($"toggle {toggle.gameObject.name}: {(toggle.isOn ? "on" : "off")}\n");
            Camera cam = Camera.main;
            foreach (var piece in Active<ObjPhysics>())
            {
                // The kind is the prefab's (its name less the skin's number), the number the game's.
                Vector3 p = cam.WorldToScreenPoint(piece.transform.position);
                var prefab = piece.GetComponent<PrefabRef>()?.prefab;
                // The kind drops the prefab name's trailing digits and the number keeps every
                // digit of the instance name. For example, prefab "Coal1" and instance "Coal7"
                // give "piece Coal7".
                string kind = prefab != null ? prefab.name.TrimEnd("0123456789".ToCharArray()) : piece.gameObject.name;
                string number = new string(piece.gameObject.name.Where(char.IsDigit).ToArray());
                s.Append($"piece {kind}{number} at {p.x:0} {p.y:0}\n");
            }
            return s.Append("--\n").ToString();
        }
    }
}
