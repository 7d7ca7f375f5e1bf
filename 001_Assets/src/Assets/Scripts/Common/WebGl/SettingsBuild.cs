using UnityEngine;
using System.Collections.Generic;

// Класс для включения объектов, предназначенных для мобильной версии.
public class SettingsBuild : MonoBehaviour 
{
	// Объекты, которые будут отображаться для PC версии
	public List<GameObject> objectsCE;
	// Объекты, которые будут отображаться для Mobile версии
	public List<GameObject> objectsMobile;



	// Подготавливаем объекты к использованию
	void OnEnable() 
	{
		// Перебираем объекты предназначенные для мобильной версии и делаем их видимыми
		foreach (GameObject gm in objectsMobile) {
			// Runs on every enable and only switches on objectsMobile; objectsCE is not touched
			// here.
			gm.SetActive (true);
		}
	}
}
