using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only the current floor's collider mesh goes on the "flur" layer; the others go on "background"
/// so the player collides with just one floor.
/// </summary>
public class FloorManager : MonoBehaviour {
    //Индификатор коллизии пола на котором стоит игрок
    public static int CurrentFloor;
    //Дефолтный этаж
    public int DefaultFloor;
    [System.Serializable]
    //Класс этажей
    //Содержит 
    //floor-числовой номер этажа
    //model-модель локации
    //modelChild- Полигоны с колайдером
    public class Floors{
        public int floor;
        public GameObject model;
        [HideInInspector]
        public GameObject modelChild;
    }
    //Список этажей
    public List<Floors> floors;

    private const string FLOOR_LAYER = "flur";
    private const string BACGROUND_LAYER = "background";
    // Use this for initialization
    void Start () {
         // Must run before setFloor, which uses modelChild on every floor.
         getFloorModelLayer();
        //Устанавливаем слои для коллизии пола этажей
        setFloor(DefaultFloor);

        //если были вызваны рестарты сцены для начала игры после проигрыша - 
        //переходим к тому этажу на котором закончилась игра
        if (MyPlayerSettings.instance.SetRivive)
        {
            print("PlayerSettings.instance.reviveFlur=" + MyPlayerSettings.instance.reviveFlur);
            // After a revive restart, setFloor runs again with the saved floor and replaces the
            // default.
            setFloor(MyPlayerSettings.instance.reviveFlur);
        }
        else {
            // On a normal start the revive floor is reset to the default.
            MyPlayerSettings.instance.reviveFlur = DefaultFloor;
        }
    }
    /// <summary>
    /// Устанавливаем слои для этажей
    /// </summary>
    /// <param name="floorNum"></param>
    public void setFloor(int floorNum) {
        // If no entry matches floorNum, every floor ends up on background.
        CurrentFloor = floorNum;
        //слоями с колайдером пола назначаем как flur, остальным background
        foreach (Floors floore in floors)
        {
            if (floore.floor == floorNum)
            {
                floore.modelChild.layer = LayerMask.NameToLayer(FLOOR_LAYER);
            }
            else
            {

                floore.modelChild.layer = LayerMask.NameToLayer(BACGROUND_LAYER);
            }
         
        }
    }
    /// <summary>
    /// Выгружаем модели этажей в список
    /// </summary>
    public void getFloorModelLayer() {
        foreach (Floors floore in floors)
        {
            // Takes the model's first child as the collider mesh, so every model needs at least
            // one child.
            floore.modelChild = floore.model.transform.GetChild(0).GetComponent<Transform>().gameObject;
        }
    }
}
