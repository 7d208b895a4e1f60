/*
 * Drives an edit-mode level editor in the inspector. Buttons and sliders raise static events that
 * scene tools listen to, while level switches and saves go through LevelIO and VehiclePlotter,
 * both found in the scene on Awake. When LevelEnum reports a new level, levelChanged may first
 * save the current level, then clears the placed vehicles, loads the new level's data and replays
 * it through the same change handlers the inspector uses. Ramp types are 0-based in the enum but
 * 1-based wherever they leave this class, in events and in saved data. Star percentages are
 * written both into the level save and into a separate per-level targets table.
 */
using System;
using Script.GamePlay.StackCars;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Script.LevelEditor
{
	[ExecuteInEditMode]
	public class LevelEditor: MonoBehaviour
	{
		/// <summary>
		/// Static events carry editor actions to listeners elsewhere; each raiser checks for null,
		/// so nothing happens when no one has subscribed.
		/// </summary>
		public delegate void StackCarSelected(int selectedStackCar);
		public static event StackCarSelected OnStackCarSelected;
		public delegate void StarCarSelected(Vehicles selectedStarCar);
		public static event StarCarSelected OnStarCarSelected;
		public delegate void RampPositionChanged(float value);
		public static event RampPositionChanged OnRampPositionChanged;
		public enum RampType{Type1,Type2,Type3}
		public delegate void RampTypeChanged(int value);
		public static event RampTypeChanged OnRampTypeChanged;
		public delegate void StackPositionChanged(float value);
		public static event StackPositionChanged OnStackPositionChanged;
		
		
		
		/// <summary>
		/// Each of the six stack slots pairs a preview texture with a Select button; the button
		/// stores its 1-based slot number (1 to 6) and raises OnStackCarSelected.
		/// </summary>
		[FoldoutGroup("Stack Vehicles", true)]
		[InfoBox("Clicking select will add the car to the scene")]
		[OnInspectorGUI("DrawStackCar1Preview")]
		[BoxGroup("Stack Vehicles/Stack1", false, false, 0)]
		public Texture2D StackCar1Texture;
		
		void DrawStackCar1Preview()
		{
			DrawPreview(StackCar1Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack1", false, false, 0)]
		void StackCar1_Button()
		{
			_selectedCarStack = 1;
			stackCarSelected();
		}
		
		[OnInspectorGUI("DrawStackCar2Preview")]
		[BoxGroup("Stack Vehicles/Stack2", false, false, 1)]
		public Texture2D StackCar2Texture;
		
		void DrawStackCar2Preview()
		{
			DrawPreview(StackCar2Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack2", false, false, 1)]
		void StackCar2_Button()
		{
			_selectedCarStack = 2;
			stackCarSelected();
		}
		
		[OnInspectorGUI("DrawStackCar3Preview")]
		[BoxGroup("Stack Vehicles/Stack3", false, false, 2)]
		public Texture2D StackCar3Texture;
		
		void DrawStackCar3Preview()
		{
			DrawPreview(StackCar3Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack3", false, false, 2)]
		void StackCar3_Button()
		{
			_selectedCarStack = 3;
			stackCarSelected();
		}
		
		[OnInspectorGUI("DrawStackCar4Preview")]
		[BoxGroup("Stack Vehicles/Stack4", false, false, 3)]
		public Texture2D StackCar4Texture;
		
		void DrawStackCar4Preview()
		{
			DrawPreview(StackCar4Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack4", false, false, 3)]
		void StackCar4_Button()
		{
			_selectedCarStack = 4;
			stackCarSelected();
		}
		
		[OnInspectorGUI("DrawStackCar5Preview")]
		[BoxGroup("Stack Vehicles/Stack5", false, false, 4)]
		public Texture2D StackCar5Texture;
		
		void DrawStackCar5Preview()
		{
			DrawPreview(StackCar5Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack5", false, false, 4)]
		void StackCar5_Button()
		{
			_selectedCarStack = 5;
			stackCarSelected();
		}
		
		[OnInspectorGUI("DrawStackCar6Preview")]
		[BoxGroup("Stack Vehicles/Stack6", false, false, 5)]
		public Texture2D StackCar6Texture;
		
		void DrawStackCar6Preview()
		{
			DrawPreview(StackCar6Texture);
		}
		
		[Button("Select", ButtonSizes.Medium)]
		[BoxGroup("Stack Vehicles/Stack6", false, false, 5)]
		void StackCar6_Button()
		{
			_selectedCarStack = 6;
			stackCarSelected();
		}
		
		/// <summary>
		/// An unassigned texture draws nothing; otherwise the texture is centred between two
		/// flexible spaces inside a box drawn with the button style.
		/// </summary>
		void DrawPreview(Texture2D texture)
		{
			if (texture == null)
			{
				return;
			}
			
			GUILayout.BeginVertical(GUI.skin.button);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(texture);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
		}
		
		
		
		
		[FoldoutGroup("Star Cars", true)]
		public Vehicles SelectedStarCar;

		[Button("Add Star Car", ButtonSizes.Large)]
		[VerticalGroup("Star Cars/Left")]
		void StarCarButton()
		{
			OnStarCarAdded();
		}
		
		
		
		
		/// <summary>
		/// Inspector edits within 0 to 30 call rampMoved, which forwards the new position to
		/// OnRampPositionChanged.
		/// </summary>
		[FoldoutGroup("Ramp", true)]
		[OnValueChanged("rampMoved")]
		[Range(0, 30)]
		[VerticalGroup("Ramp/Left")]
		public float RampXPosition;
		
		[VerticalGroup("Ramp/Left")][OnValueChanged("rampTypeChanged")]
		public RampType CurrentRamp;

		
		
		
		
		[FoldoutGroup("Stack Poisiton", true)]
		[Range(0, 60)]
		[OnValueChanged("stackMoved")]
		public float StackXPosition;
		
		
		
		
		
		
		
		
		[BoxGroup("Percentages/stars3", false, false, 2)]
		[Range(0, 100)]        public int ThreeStarPercentage=100;
		 
		[FoldoutGroup("Percentages", 0)]
		[OnInspectorGUI("Draw3Stars")]
		[BoxGroup("Percentages/stars3", false, false, 1)]
		void Draw3Stars()
		{
		}

				
		[BoxGroup("Percentages/stars2", false, false, 1)]
		[Range(0, 100)]        public int TwoStarPercentage=80;
		 
		[OnInspectorGUI("Draw2Stars")]
		[BoxGroup("Percentages/stars2", false, false, 2)]
		void Draw2Stars()
		{
		}
		
		
		[BoxGroup("Percentages/stars1", false, false, 5)]
		[Range(0, 100)]        public int OneStarPercentage=70;

		[OnInspectorGUI("Draw1Stars")]
		[BoxGroup("Percentages/stars1", false, false, 5)]
		void Draw1Stars()
		{
		}		

		
		

		[FoldoutGroup("Controls", true)]
		
		[VerticalGroup("Controls/Left")]
		public bool SaveWhenChangingLevels = true;
	
		[Button("Test", ButtonSizes.Large)]
		[VerticalGroup("Controls/Left")]
		void TestButton()
		{

		}
		
		[Button("Save", ButtonSizes.Large)]
		[VerticalGroup("Controls/Left")]
		void SaveButton()
		{
			OnSavePressed();

		}
		


		LevelIO _levelIO;
		VehiclePlotter _vehiclePlotter;
		int _selectedCarStack;
		
		/// <summary>
		/// 1-based number of the level being edited. OnSavePressed writes to this level, so it must
		/// still hold the old level when a switch triggers a save.
		/// </summary>
		public int _currentLevel=1;
		int[][] _targetStorage;
		

		void Awake()
		{
			// Each lookup takes the first instance found in the scene. levelChanged and
			// OnSavePressed use both without null checks, so each object must exist.
			_levelIO = (LevelIO) FindObjectOfType(typeof(LevelIO));
			_vehiclePlotter = (VehiclePlotter) FindObjectOfType(typeof(VehiclePlotter));
		}
		
				void OnEnable()
		{
			// Subscribing here and unsubscribing in OnDisable keeps the handler registered only
			// while the component is enabled, in edit mode as well.
			LevelEnum.OnEditorLevelChanged += levelChanged;
		}

		void OnDisable()
		{
			LevelEnum.OnEditorLevelChanged -= levelChanged;
		}

		void levelChanged(LevelEnum.Levels newLevel )
		{
			
							
			
			// The save runs before DeleteAll and before _currentLevel changes, so the outgoing
			// level is saved under its own number with its own vehicles.
			if(SaveWhenChangingLevels)
			{
				OnSavePressed();	
			}						
						
						
			_vehiclePlotter.DeleteAll();
			
			// The enum index is 0-based: L1 gives 1 and L100 gives 100.
			_currentLevel = (int)newLevel+1;
			
			
			LevelData_Struct dat = _levelIO.LoadInGame(_currentLevel);
			
			// A LevelID of 0 counts as no saved level. The scene then stays empty, and the ramp,
			// stack and percentage fields keep their previous values.
			if(dat.LevelID==0)
			{
				return;	
			}


			VehicleSave_Struct[] savedVehicles = dat.Vehicles;
			for(int i=0;i<savedVehicles.Length;++i)
			{
				_vehiclePlotter.CreateLoadedVehicle(savedVehicles[i]);	
			}

						
			// Saved ramp types are 1-based, so a stored 3 becomes Type3. Each field is followed by
			// its handler so listeners move scene objects to the loaded value; the percentages
			// below raise no event.
			CurrentRamp = (RampType)(dat.RampType-1);
			rampTypeChanged();
			
			RampXPosition = dat.TruckPosition;
			rampMoved();
			
			StackXPosition = dat.StackPosition;
			stackMoved();
			
			
			ThreeStarPercentage = dat.ThreeStars;
			TwoStarPercentage = dat.TwoStars;
			OneStarPercentage = dat.OneStar;

		}
		void stackCarSelected()
		{
			if(OnStackCarSelected!=null)
			{
				OnStackCarSelected(_selectedCarStack);
			}
		}
		void OnStarCarAdded()
		{
			if (OnStarCarSelected != null)
			{
				OnStarCarSelected(SelectedStarCar);
			}	
		}
		
		
		void OnSavePressed()
		{			
							
			Junker[] vehicles = _vehiclePlotter.GetAllVehicles();

			_levelIO.Save(vehicles,_currentLevel,RampXPosition
			              , (int)CurrentRamp+1 ,StackXPosition
						  ,ThreeStarPercentage,TwoStarPercentage,OneStarPercentage);			
			
			// The targets table is read once and cached, and later saves update and rewrite the
			// cached copy.
			if(_targetStorage==null)
			{
				_targetStorage = _levelIO.LoadLevelTargets();	
			}
			
			// The row index is the level number minus one, so level 5 writes row 4; that row must
			// exist and hold at least three entries. Columns run from one star up to three, the
			// reverse of the order of the Save arguments.
			int currentIndex = _currentLevel-1;

			
			_targetStorage[currentIndex][0] = OneStarPercentage;
			_targetStorage[currentIndex][1] = TwoStarPercentage;
			_targetStorage[currentIndex][2] = ThreeStarPercentage;
			
			_levelIO.SaveLevelTargets(_targetStorage);
		}
		void stackMoved() 
		{
			if(OnStackPositionChanged!=null)
			{
				OnStackPositionChanged(StackXPosition);		
			}
		}
		void rampMoved()
		{
			if(OnRampPositionChanged!=null)
			{
				OnRampPositionChanged(RampXPosition);		
			}
		}
		void rampTypeChanged()
		{
			if(OnRampTypeChanged!=null)
			{
				OnRampTypeChanged((int)CurrentRamp+1);			
			}
		}
	}
}
