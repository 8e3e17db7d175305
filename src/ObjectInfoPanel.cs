/*
 * Fills a fixed panel of Unity UI Text labels with the names and one-line descriptions of
 * equipment, packets and threats, in either English or Spanish. Every label is assigned in the
 * Inspector. Start reads the language flag from Settings once and calls one of the two setter
 * methods. Either setter can be called again later to switch the panel's language in place. Both
 * setters write the same set of labels, so a label added to one must also be added to the other.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Connects object panel inspector items to script for cycling through panels and selecting items.
/// </summary>
public class ObjectInfoPanel : MonoBehaviour
{
	/// <summary>
	/// Heading label, and the button whose child Text gets the localized close caption; both must
	/// be assigned or the setters throw on first use.
	/// </summary>
	public Text title;
	public Button closeButton;
    /// <summary>
    /// Name labels, one per listed item, each paired with the matching description label declared
    /// further down.
    /// </summary>
    public Text cryptocurrency;
    public Text desktops;
    public Text laptops;
    public Text routers;
    public Text networkTap;
    public Text wifiSniffer;
    public Text trojan;
    public Text worm;
    public Text ransomware;
    public Text adware; 
    public Text hacker; 
    public Text firewall;
    public Text IDS;
    public Text antivirus; 
    public Text dataBackup;
    public Text adblocker;
    /// <summary>
    /// Description labels; each is written alongside its name label, so the two groups must keep
    /// the same one-to-one pairing.
    /// </summary>
    public Text cryptocurrencyDescription;
    public Text desktopsDescription;
    public Text laptopsDescription;
    public Text routersDescription;
    public Text networkTapDescription;
    public Text wifiSnifferDescription;
    public Text trojanDescription;
    public Text wormDescription;
    public Text ransomwareDescription;
    public Text adwareDescription; 
    public Text hackerDescription; 
    public Text firewallDescription;
    public Text IDSDescription;
    public Text antivirusDescription;
    public Text dataBackupDescription;
    public Text adblockerDescription;

    /// <summary>
    /// Runs once when the component starts, so Settings.instance must already exist by then. A
    /// later change to the language flag is not picked up unless a setter is called again.
    /// </summary>
    private void Start() {
        if (Settings.instance.languageIsEnglish) {
            SetLanguageToEnglish();
        }
        else {
            SetLanguageToSpanish();
        }
    }

    /// <summary>
    /// Overwrites every label with English text, replacing whatever was there, so calling it more
    /// than once gives the same result.
    /// </summary>
    public void SetLanguageToEnglish() {
        title.text = "Equipment, Packets, and Threats";
        cryptocurrency.text = "Cryptocurrency";
        desktops.text = "Desktop Computers";
        laptops.text = "Laptop Computers";
        routers.text = "Routers";
        networkTap.text = "Network Tap";
        wifiSniffer.text = "Wi-Fi Sniffer";
        trojan.text = "Trojan";
        worm.text = "Worm";
        ransomware.text = "Ransomware";
        adware.text = "Adware"; 
        hacker.text = "Hacker"; 
        firewall.text = "Firewall";
        IDS.text = "Intrusion Detection System";
        antivirus.text = "Anti-Virus Software"; 
        dataBackup.text = "Data Backup";
        adblocker.text = "Adblocker";
        cryptocurrencyDescription.text = "Use this to buy more equipment";
        desktopsDescription.text = "Connects to routers, processes packets";
        laptopsDescription.text = "Conencts to wireless routers, processes packets";
        routersDescription.text = "Connects computers to the Internet";
        networkTapDescription.text = "Corrupts cryptocurrency packets";
        wifiSnifferDescription.text = "Corrupts cryptocurrency packets";
        trojanDescription.text = "Steals cryptocurrency";
        wormDescription.text = "Steals cryptocurrency";
        ransomwareDescription.text = "Steals cryptocurrency";
        adwareDescription.text = "Steals cryptocurrency"; 
        hackerDescription.text = "Steals cryptocurrency"; 
        firewallDescription.text = "Protects against hackers";
        IDSDescription.text = "Identifies all packets automatically";
        antivirusDescription.text = "Protects against trojans and worms";
        dataBackupDescription.text = "Protects against ransomware attacks";
        adblockerDescription.text = "Protects against adware";
		// The button has no Text field of its own here, so its caption is found with
		// GetComponentInChildren, which checks the button's own object before its children.
		closeButton.GetComponentInChildren<Text>().text = "Hide";
    }

    /// <summary>
    /// Spanish counterpart of SetLanguageToEnglish; it writes exactly the same labels, so the panel
    /// never keeps text from the other language after a switch.
    /// </summary>
    public void SetLanguageToSpanish() {
        title.text = "Equipo, paquetes y amenazas";
        cryptocurrency.text = "Criptodivisas";
        desktops.text = "Computadoras de escritorio";
        laptops.text = "Computadoras portátiles";
        routers.text = "Enrutadores";
        networkTap.text = "Punto de acceso de prueba para redes";
        wifiSniffer.text = "Husmeador de Wi-Fi";
        trojan.text = "Caballo de Troya";
        worm.text = "Gusano";
        ransomware.text = "Software de restricción de acceso (ransomware)";
        adware.text = "Software de publicidad (adware)"; 
        hacker.text = "Pirata informático (hacker)"; 
        firewall.text = "Cortafuegos";
        IDS.text = "Sistema de detección de intrusión";
        antivirus.text = "Software anti-virus"; 
        dataBackup.text = "Respaldo de datos";
        adblocker.text = "Bloqueador de publicidad";
        cryptocurrencyDescription.text = "Usa esto para comprar más equipo";
        desktopsDescription.text = "Se conecta a los enrutadores y procesa paquetes";
        laptopsDescription.text = "Se conecta a los enrutadores inalámbricos y procesa paquetes";
        routersDescription.text = "Conectan computadoras a Internet";
        networkTapDescription.text = "Corrompe paquetes de criptodivisas";
        wifiSnifferDescription.text = "Corrompe paquetes de criptodivisas";
        trojanDescription.text = "Roba criptodivisas";
        wormDescription.text = "Roba criptodivisas";
        ransomwareDescription.text = "Roba criptodivisas";
        adwareDescription.text = "Roba criptodivisas"; 
        hackerDescription.text = "Roba criptodivisas"; 
        firewallDescription.text = "Protege contra piratas informáticos";
        IDSDescription.text = "Identifica todos los paquetes automáticamente";
        antivirusDescription.text = "Protege contra caballos de Troya y gusanos";
        dataBackupDescription.text = "Protege contra ataques de software de restricción de acceso";
        adblockerDescription.text = "Protege contra software de publicidad";
        closeButton.GetComponentInChildren<Text>().text = "Ocultar";
    }
}
