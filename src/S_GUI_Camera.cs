using UnityEngine;

//Главный класс камеры интерфейса. От него наследуются специальные его реализации.
//В их задачи входит предаставлять методы для всякой путани с меню при переходе между сценами
public class S_GUI_Camera : MonoBehaviour 
{
   public Camera orthoCamera;          //Указатель на камеру
   public bool dontDestroyOnLoad;      //Флаг - уничтожать камеру при переходах между сценами?

	virtual protected void Awake ()
   {
      //Процедура для задания параметров камеры - указывается высота экрана, чтобы 1 пиксель = 1 юниту.
      orthoCamera.orthographicSize = Screen.height / 2f;
      if(dontDestroyOnLoad)
      {
         DontDestroyOnLoad(gameObject);
      }
   }
}
