using UnityEngine;

//Classe pour partager des méthodes sur les textes. Celui-ci doit être cohérent avec TextUtils sur Swift  de l'iPad
public class TextUtils {


	//Cette méthode retourne une string dont les caractères sont uniquement des chiffres de 0 à 9 inclus, des lettres majuscules et minuscules de l'alphabet, l'espace, les lettres é, è, à, ç et éventuellement l'underscore. Les autres caractères sont remplacés par un underscore
	//Cette méthode est cohérent avec fixAlphaNumeric sur Swift
	public static string FixAlphaNumeric(string str) {
		// Output always has the same length as the input: each char is kept or replaced
		// one-for-one.
		string zRes = "";
		for(int i = 0; i < str.Length; i++) {
			char c = str[i];
			if(c >= '0' && c <= '9') {
				zRes += c.ToString();
			} else if(c >= 'A' && c <= 'Z') {
				zRes += c.ToString();
			} else if(c >= 'a' && c <= 'z') {
				zRes += c.ToString();
			} else if(c == ' ' || c == 'é' || c == 'è' || c == 'à' || c == 'ç') {
				zRes += c.ToString();
			} else {
				zRes += "_";
			}
		}
		return zRes;
	}

}
