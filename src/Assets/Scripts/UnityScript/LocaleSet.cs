/*
 * Holds the game's interface text in one static table keyed by string ids. Each toXX method first
 * saves its locale code through GameControl.SavePrefs, then writes the same 36 keys with text in
 * one language, so switching fully replaces the previous language. Until one of them runs, the
 * table is empty and any lookup, such as RankScript's dir["points"], throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocaleSet
{
	/// <summary>
	/// Shared by all callers; the methods only overwrite entries and never clear, so every key
	/// stays present once any language has been set.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, string> dir = new Dictionary<string, string>();
	
	/// <summary>
	/// Danish text, saved as "DA". The controller is found by tag on every call; without a
	/// GameController-tagged object the lookup yields null and the call throws before any text is
	/// written.
	/// </summary>
	public static void toDA()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "DA");
		// Every method writes the same keys in the same order; a key left out of one method would
		// keep showing the previously chosen language's text.
		dir["notice"] = "Dette spil er en hyldest til Robin Vargas YouTube video -Kiwi!";
		dir["about"] = "Udviklet af Valrevik. Baseret på Robin Varga animation -Kiwi!";
		dir["subtitle"] = "en hyldest";
		dir["record"] = "Ny Rekord!";
		dir["quit"] = "Er du sikker på at du vil afslutte spillet?";
		// earn and buy name the two ways to get more stars. iMagnet, i50, i100 and i200 label
		// store items: a star magnet, and starting from 50, 100 or 200.
		dir["earn"] = "Tjen flere stjerner";
		dir["buy"] = "Køb flere stjerner";
		dir["iMagnet"] = "Stjerne-magnet";
		dir["i50"] = "Start fra 50";
		dir["i100"] = "Start fra 100";
		dir["i200"] = "Start fra 200";
		// Store messages for too few stars, an item already owned, and an option no longer
		// available.
		dir["afford"] = "Ikke nok stjerner til at købe denne vare.";
		dir["owner"] = "Du ejer allerede denne vare :)";
		dir["used"] = "Denne mulighed er ikke længere tilgængelig.";
		// Facebook connection texts: connect and disconnect explain the actions, do_connect and
		// do_disconnect are short button captions, and con_success, con_fail, disconnected and
		// connecting report the connection state.
		dir["connect"] = "Forbind til Facebook for at gemme og hente spildata.";
		dir["disconnect"] = "Afbryd forbindelsen for at nulstille spillet";
		dir["do_connect"] = "Forbind";
		dir["do_disconnect"] = "Log af";
		dir["con_success"] = "Henter spiller-data.";
		dir["con_fail"] = "Forbindelsen kunne ikke oprettes.";
		dir["disconnected"] = "Tilslut igen, når du ønsker at gendanne dine spil data.";
		dir["connecting"] = "Taler med Facebook.";
		// Headings for the friends scoreboard and the world top 10 list.
		dir["fbscores"] = "Facebook venner resultattavle";
		dir["fbtop10"] = "Verdens top 10 resultater";
		// title and message form a score challenge text that names the supported platforms.
		dir["title"] = "Kan du slå min score?";
		dir["message"] = "Kiwi! er et cool spil til Android, iOS og alle browsere - Prøv det :)";
		// Unit word that RankScript puts after a score, giving a row like "1250 længder".
		dir["points"] = "længder";
		// tip1 and tip2 each have a web variant that replaces swiping with the arrow keys and adds
		// number keys 1, 2 and 3; tip3 and tip4 have no variant.
		dir["tip1"] = "Tip 1: Før fingeren hen over skærmen med korte strøg, for at flytte Kiwi!";
		dir["tip1web"] = "Tip 1: Brug piletasterne til at flytte Kiwi!";
		dir["tip2"] = "Tip 2: Saml flere stjerner for at købe bedre power-ups.";
		dir["tip2web"] = "Tip 2: Saml flere stjerner for at købe bedre power-ups (nummertaster 1,2,3).";
		dir["tip3"] = "Tip 3: Du kan også bruge dine stjerner på permanente fordele, inde i butikken.";
		dir["tip4"] = "Tip 4: Forbind med Facebook for at gemme og overføre dine spildata, mellem forskellige enheder.";
		// ime, ico and ica hold a connect prompt title with its confirm and cancel captions.
		dir["ime"] = "Opret forbindelse med Facebook";
		dir["ico"] = "tilslut";
		dir["ica"] = "annuller";
	}
	
	/// <summary>
	/// English text, saved as "EN", with the same keys and order as toDA.
	/// </summary>
	public static void toEN()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "EN");
		// notice and about are credit lines for the animation the game is based on.
		dir["notice"] = "This game is a tribute to Robin Varga's YouTube video -Kiwi!";
		dir["about"] = "Developed by Valrevik. Based on Robin Varga's animation -Kiwi!";
		dir["subtitle"] = "a tribute";
		dir["record"] = "New Record!";
		dir["quit"] = "Are you sure you want to quit the game?";
		dir["earn"] = "Earn more stars";
		dir["buy"] = "Buy more stars";
		dir["iMagnet"] = "Star-magnet";
		dir["i50"] = "Start from 50";
		dir["i100"] = "Start from 100";
		dir["i200"] = "Start from 200";
		dir["afford"] = "Not enough stars to purchase this item.";
		dir["owner"] = "You already own this item :)";
		dir["used"] = "This option no longer accessible.";
		dir["connect"] = "Connect to Facebook to retrieve and store game data.";
		dir["disconnect"] = "Disconnect to reset game data.";
		dir["do_connect"] = "Connect";
		dir["do_disconnect"] = "Logout";
		dir["con_success"] = "Fetching player data.";
		dir["con_fail"] = "The connection could not be established.";
		dir["disconnected"] = "Connect again when you want to restore your game data.";
		dir["connecting"] = "Talking with Facebook.";
		dir["fbscores"] = "Facebook friends scoresboard";
		dir["fbtop10"] = "World top 10 results";
		dir["title"] = "Can you beat my score?";
		dir["message"] = "Kiwi! is a cool game for Android, iOS, and all browsers - Try it :)";
		dir["points"] = "paces";
		dir["tip1"] = "Tip 1: Swipe your finger across the screen with short strokes, to move Kiwi!";
		dir["tip1web"] = "Tip 1: Use the arrow keys to move Kiwi!";
		dir["tip2"] = "Tip 2: Collect more stars to buy better power-ups.";
		dir["tip2web"] = "Tip 2: Collect more stars to buy better power-ups (number keys 1,2,3).";
		dir["tip3"] = "Tip 3: You can also use your stars on permanent benefits inside the store.";
		dir["tip4"] = "Tip 4: Connect with Facebook to save and transfer your game data between different devices.";
		dir["ime"] = "Connect with Facebook";
		dir["ico"] = "connect";
		dir["ica"] = "cancel";
	}
	
	/// <summary>
	/// German text, saved as "DE".
	/// </summary>
	public static void toDE()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "DE");
		dir["notice"] = "Dieses Spiel ist eine Hommage an Robin Varga YouTube video -Kiwi!";
		dir["about"] = "Entwickelt von Valrevik. Basierend auf Robin Varga Animation -Kiwi!";
		dir["subtitle"] = "ein Tribut";
		dir["record"] = "Neuer Rekord!";
		dir["quit"] = "Sind Sie sicher, dass Sie das Spiel beenden?";
		dir["earn"] = "Verdienen Sie mehr Sterne";
		dir["buy"] = "Kaufen Sie mehr Sterne";
		dir["iMagnet"] = "Stern-Magnet";
		dir["i50"] = "Beginn ab 50";
		dir["i100"] = "Beginn ab 100";
		dir["i200"] = "Beginn ab 200";
		dir["afford"] = "Nicht genug Sterne, um diesen Artikel zu kaufen.";
		dir["owner"] = "Sie besitzen bereits dieses Einzelteil :)";
		dir["used"] = "Diese Option nicht mehr zugänglich.";
		dir["connect"] = "Verbinde mit Facebook abzurufen und zu speichern Spieldaten.";
		dir["disconnect"] = "Trennen, um Spieldaten zurücksetzen.";
		dir["do_connect"] = "Verbinden Sie";
		dir["do_disconnect"] = "Ausloggen";
		dir["con_success"] = "Holen Spieler Daten.";
		dir["con_fail"] = "Die Verbindung konnte nicht hergestellt werden.";
		dir["disconnected"] = "Verbinden Sie wieder, wenn Sie Ihr Spiel Daten wiederherstellen möchten.";
		dir["connecting"] = "Im Gespräch mit Facebook.";
		dir["fbscores"] = "Facebook Freunde Anzeigetafel";
		dir["fbtop10"] = "Welt-Top-10 Ergebnisse";
		dir["title"] = "Können Sie schlagen meine Gäste?";
		dir["message"] = "Kiwi! ist ein cooles Spiel für Android, iOS und allen Browsern - Probieren Sie es :)";
		// Lower-case unit word, shown after the score on each RankScript row.
		dir["points"] = "schritte";
		dir["tip1"] = "Tipp 1: Streichen Sie mit Ihrem Finger über den Bildschirm mit kurzen Strichen, bis Kiwi bewegen!";
		dir["tip1web"] = "Tipp 1: Verwenden Sie die Pfeiltasten zu bewegen Kiwi!";
		dir["tip2"] = "Tipp 2: Sammle mehr Sterne, um bessere Power-Ups zu kaufen.";
		dir["tip2web"] = "Tipp 2: Sammle mehr Sterne, um bessere Power-Ups (Anzahl Tasten 1,2,3) zu kaufen.";
		dir["tip3"] = "Tipp 3: Sie können auch Ihre Sterne auf dauerhafte Vorteile im Laden.";
		dir["tip4"] = "Tipp 4: Verbinden mit Facebook zu speichern und übertragen Sie Ihr Spiel von Daten zwischen verschiedenen Geräten.";
		dir["ime"] = "Verbinden mit Facebook";
		dir["ico"] = "verbinden";
		dir["ica"] = "stornieren";
	}
	
	/// <summary>
	/// French text, saved as "FR".
	/// </summary>
	public static void toFR()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "FR");
		dir["notice"] = "Ce jeu est un hommage à YouTube de Robin Varga vidéo -Kiwi!";
		dir["about"] = "Développé par Valrevik. Basé sur Robin Varga de l'animation -Kiwi!";
		dir["subtitle"] = "un hommage";
		dir["record"] = "Nouveau Record!";
		dir["quit"] = "Etes-vous sûr de vouloir quitter le jeu?";
		dir["earn"] = "Gagner plus d'étoiles";
		dir["buy"] = "Acheter plus d'étoiles";
		dir["iMagnet"] = "Star-aimant";
		dir["i50"] = "À partir de 50";
		dir["i100"] = "À partir de 100";
		dir["i200"] = "À partir de 200";
		dir["afford"] = "Pas assez d'étoiles pour acheter cet article.";
		dir["owner"] = "Vous possédez déjà cet objet :)";
		// The \' escape in these French strings produces a plain apostrophe, the same character
		// the unescaped lines write.
		dir["used"] = "Cette option n\'est plus accessible.";
		dir["connect"] = "Connectez-vous à Facebook pour récupérer et stocker des données de jeux.";
		dir["disconnect"] = "Déconnecter pour réinitialiser les données de jeux.";
		dir["do_connect"] = "Connectez";
		dir["do_disconnect"] = "Déconnexion";
		dir["con_success"] = "Obtention de données des joueurs.";
		dir["con_fail"] = "La connexion n\'a pas pu être établie.";
		dir["disconnected"] = "Se reconnecter lorsque vous souhaitez restaurer vos données de jeu.";
		dir["connecting"] = "Parler avec Facebook.";
		dir["fbscores"] = "Facebook amis tableau de bord";
		dir["fbtop10"] = "Top 10 mondial résultats";
		dir["title"] = "Pouvez-vous battre mon score?";
		dir["message"] = "Kiwi! est un jeu sympa pour Android, iOS, et tous les navigateurs - Essayez :)";
		dir["points"] = "épreuve";
		dir["tip1"] = "Astuce 1: Faites glisser votre doigt sur l'écran avec des courses courtes, pour déplacer Kiwi!";
		dir["tip1web"] = "Astuce 1: Utilisez les touches fléchées pour se déplacer Kiwi!";
		dir["tip2"] = "Astuce 2: Accumulez les étoiles pour acheter de meilleures power-ups.";
		dir["tip2web"] = "Astuce 2: Accumulez les étoiles pour acheter de meilleures power-ups (les touches numérotées 1,2,3).";
		dir["tip3"] = "Astuce 3: Vous pouvez également utiliser vos stars sur les avantages permanents à l'intérieur du magasin.";
		dir["tip4"] = "Astuce 4: Connectez-vous avec Facebook pour enregistrer et transférer vos données de jeu entre les différents dispositifs.";
		dir["ime"] = "Connectez-vous avec Facebook";
		dir["ico"] = "connectez";
		dir["ica"] = "annuler";
	}
	
	/// <summary>
	/// Spanish text, saved as "ES".
	/// </summary>
	public static void toES()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "ES");
		dir["notice"] = "Este juego es un homenaje a la Robin Varga YouTube video -Kiwi!";
		dir["about"] = "Desarrollado por Valrevik. En base a Robin Varga de animación -Kiwi!";
		dir["subtitle"] = "un homenaje";
		dir["record"] = "Nuevo Récord!";
		dir["quit"] = "¿Está seguro de que desea salir del juego?";
		dir["earn"] = "Gana más estrellas";
		dir["buy"] = "Compre más estrellas";
		dir["iMagnet"] = "Star-imán";
		dir["i50"] = "Iniciar desde 50";
		dir["i100"] = "Iniciar desde 100";
		dir["i200"] = "Iniciar desde 200";
		dir["afford"] = "No estrellas suficientes para comprar este artículo.";
		dir["owner"] = "Ya tienes este artículo. :)";
		dir["used"] = "Esta opción ya no se puede acceder.";
		dir["connect"] = "Conectar a Facebook para recuperar y guardar los datos del juego.";
		dir["disconnect"] = "Desconectar para restablecer los datos del juego.";
		dir["do_connect"] = "Conectar";
		dir["do_disconnect"] = "Desconectar";
		dir["con_success"] = "Obtención de datos de los jugadores.";
		dir["con_fail"] = "No se pudo establecer la conexión.";
		dir["disconnected"] = "Conectar de nuevo al que desea restaurar los datos de juegos.";
		dir["connecting"] = "Hablar con Facebook.";
		dir["fbscores"] = "Amigos de Facebook puntaje";
		dir["fbtop10"] = "Mejores del mundo 10 resultados";
		dir["title"] = "¿Se puede vencer mi puntaje?";
		dir["message"] = "Kiwi! es un juego genial para Android, iOS, y todos los navegadores - Pruébalo :)";
		dir["points"] = "pasos";
		dir["tip1"] = "Consejo 1: pase el dedo por la pantalla con movimientos cortos, para mover Kiwi!";
		dir["tip1web"] = "Consejo 1: Utilice las teclas de flecha para mover Kiwi!";
		dir["tip2"] = "Consejo 2: Recoger más estrellas para comprar mejores power-ups.";
		dir["tip2web"] = "Consejo 2: Recoger más estrellas para comprar mejores power-ups (teclas numéricas 1,2,3).";
		dir["tip3"] = "Consejo 3: También puede utilizar sus estrellas en beneficios permanentes dentro de la tienda.";
		dir["tip4"] = "Consejo 4: Conéctate con Facebook para guardar y transferir sus datos de juego entre los diferentes dispositivos.";
		dir["ime"] = "Conéctate con Facebook";
		dir["ico"] = "conectar";
		dir["ica"] = "cancelar";
	}
	
	/// <summary>
	/// Saves "KL" but fills the table with the same English text as toEN, entry for entry.
	/// </summary>
	public static void toKL()
	{
		((GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl))).SavePrefs("locale", "KL");
		// Because these strings match toEN exactly, choosing KL or EN shows identical text; only
		// the stored locale code differs.
		dir["notice"] = "This game is a tribute to Robin Varga's YouTube video -Kiwi!";
		dir["about"] = "Developed by Valrevik. Based on Robin Varga's animation -Kiwi!";
		dir["subtitle"] = "a tribute";
		dir["record"] = "New Record!";
		dir["quit"] = "Are you sure you want to quit the game?";
		dir["earn"] = "Earn more stars";
		dir["buy"] = "Buy more stars";
		dir["iMagnet"] = "Star-magnet";
		dir["i50"] = "Start from 50";
		dir["i100"] = "Start from 100";
		dir["i200"] = "Start from 200";
		dir["afford"] = "Not enough stars to purchase this item.";
		dir["owner"] = "You already own this item :)";
		dir["used"] = "This option no longer accessible.";
		dir["connect"] = "Connect to Facebook to retrieve and store game data.";
		dir["disconnect"] = "Disconnect to reset game data.";
		dir["do_connect"] = "Connect";
		dir["do_disconnect"] = "Logout";
		dir["con_success"] = "Fetching player data.";
		dir["con_fail"] = "The connection could not be established.";
		dir["disconnected"] = "Connect again when you want to restore your game data.";
		dir["connecting"] = "Talking with Facebook.";
		dir["fbscores"] = "Facebook friends scoresboard";
		dir["fbtop10"] = "World top 10 results";
		dir["title"] = "Can you beat my score?";
		dir["message"] = "Kiwi! is a cool game for Android, iOS, and all browsers - Try it :)";
		dir["points"] = "paces";
		dir["tip1"] = "Tip 1: Swipe your finger across the screen with short strokes, to move Kiwi!";
		dir["tip1web"] = "Tip 1: Use the arrow keys to move Kiwi!";
		dir["tip2"] = "Tip 2: Collect more stars to buy better power-ups.";
		dir["tip2web"] = "Tip 2: Collect more stars to buy better power-ups (number keys 1,2,3).";
		dir["tip3"] = "Tip 3: You can also use your stars on permanent benefits inside the store.";
		dir["tip4"] = "Tip 4: Connect with Facebook to save and transfer your game data between different devices.";
		dir["ime"] = "Connect with Facebook";
		dir["ico"] = "connect";
		dir["ica"] = "cancel";
	}
}
