/*
 * Maps a SystemLanguage to a chat room name. It reflects over the public LanguageRoom fields of
 * the loaded table and picks the field whose name equals the enum member's name. When no table is
 * loaded or no field matches, the English enum name is returned instead.
 */
using System.Reflection;

using UnityEngine;

/// <summary>
/// Represents the languages available in the chats. The reason to verify using a TB table is
/// to always have an option available in case the language implemented in the tool
/// does not have a relational language room.
/// </summary>
public class SchemaTBTableChatLanguage
{
	/// <summary>
	/// Each field name must spell a SystemLanguage member exactly for GetRoomLanguage to find it; a
	/// field whose name matches no member is never selected.
	/// </summary>
	public LanguageRoom Afrikaans;
	public LanguageRoom Arabic;
	public LanguageRoom Basque;
	public LanguageRoom Belarusian;
	public LanguageRoom Bulgarian;
	public LanguageRoom Catalan;
	public LanguageRoom Chinese;
	public LanguageRoom Czech;
	public LanguageRoom Danish;
	public LanguageRoom Dutch;
	public LanguageRoom English;
	public LanguageRoom Estonian;
	public LanguageRoom Faroese;
	public LanguageRoom Finnish;
	public LanguageRoom French;
	public LanguageRoom German;
	public LanguageRoom Greek;
	public LanguageRoom Hebrew;
	public LanguageRoom Hugarian;
	public LanguageRoom Icelandic;
	public LanguageRoom Indonesian;
	public LanguageRoom Italian;
	public LanguageRoom Japanese;
	public LanguageRoom Korean;
	public LanguageRoom Latvian;
	public LanguageRoom Lithuanian;
	public LanguageRoom Norwegian;
	public LanguageRoom Polish;
	public LanguageRoom Portuguese;
	public LanguageRoom Romanian;
	public LanguageRoom Russian;
	public LanguageRoom SerboCroatian;
	public LanguageRoom Slovak;
	public LanguageRoom Slovenian;
	public LanguageRoom Spanish;
	public LanguageRoom Swedish;
	public LanguageRoom Thai;
	public LanguageRoom Turkish;
	public LanguageRoom Ukrainian;
	public LanguageRoom Vietnamese;
	public LanguageRoom Unknown;
	public LanguageRoom Hungarian;

	/// <summary>
	/// Example: SystemLanguage.French matches the French field and returns that field's
	/// languageroom string, while a language with no same-named field falls through to the
	/// fallback.
	/// </summary>
	public static string GetRoomLanguage(SystemLanguage language)
	{
		SchemaTBTableChatLanguage chatLanguageTable = TBTable.Info.ChatLanguage;
		
		if (chatLanguageTable != null)
		{
			// GetFields returns every public field, so each LanguageRoom declared above is a
			// candidate; the name comparison below is ordinal and case-sensitive.
			FieldInfo[] languages = chatLanguageTable.GetType().GetFields();
			foreach (FieldInfo room in languages)
			{
				if (room.Name == language.ToString())
				{
					LanguageRoom languageRoom = (LanguageRoom)room.GetValue(chatLanguageTable);
					return languageRoom.languageroom;
				}
			}
		}

		// The fallback is the literal enum name "English", not the room value stored in the
		// English field.
		return SystemLanguage.English.ToString();
	}
	
	public class LanguageRoom
	{
		public string languageroom;
	}
}
