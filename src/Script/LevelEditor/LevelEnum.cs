/*
 * Shows a row of level toggle buttons in the inspector, disabled in play mode, and broadcasts the
 * chosen level through a static event that LevelEditor uses to save and load levels.
 */
using Script.LevelEditor;
using Sirenix.OdinInspector;
using UnityEngine;


namespace Script.LevelEditor
{
	[ExecuteInEditMode]
	public class LevelEnum : MonoBehaviour
	{
		public delegate void EditorLevelChanged(Levels newLevel);
		public static event LevelEnum.EditorLevelChanged OnEditorLevelChanged;

		
		[HideLabel]
		[FoldoutGroup("Level Selector:", true)]
		[InfoBox("Click a level button to load that level in.\n\nIf the level hasn't been created you will be presented with" +
		         " an empty level.")]
		[EnumToggleButtons, OnValueChanged("userChangedLevel")][DisableInPlayMode]
		public Levels CurrentLevel;
		[ReadOnly]
		public int CurrentlyEditingLevel=1;

		string editedLevel="1";
		
		private void userChangedLevel()
		{
			// Levels is 0-based, so choosing L7 stores 7 in the read-only display field before
			// subscribers are told.
			CurrentlyEditingLevel = (int)CurrentLevel+1;
			if(OnEditorLevelChanged!=null)
			{
				OnEditorLevelChanged(CurrentLevel);					
			}
		}
		/// <summary>
		/// One hundred members, L1 to L100, with indices 0 to 99.
		/// </summary>
		public enum Levels{L1,L2,L3,L4,L5,L6,L7,L8,L9,L10,L11,L12,L13,L14,L15,L16,L17,L18,L19,L20,L21,L22,L23,L24,L25,L26,L27,L28,L29,L30,L31,L32,L33,L34,L35,L36,L37,L38,L39,L40,L41,L42,L43,L44,L45,L46,L47,L48,L49,L50,L51,L52,L53,L54,L55,L56,L57,L58,L59,L60,L61,L62,L63,L64,L65,L66,L67,L68,L69,L70,L71,L72,L73,L74,L75,L76,L77,L78,L79,L80,L81,L82,L83,L84,L85,L86,L87,L88,L89,L90,L91,L92,L93,L94,L95,L96,L97,L98,L99,L100}
	}
}
