using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the panels. A popup opens over the current panel, which stays open under it; any other
/// panel replaces what is open. The panels shown are kept in order, so the previous one can return.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public MainPanel mainPanel;
    public GamePanel gamePanel;
    public TimeOutPanel timeOutPanel;
    public List<Panel> panels;

    List<Panel> shownPanels = new List<Panel>();

    public Panel CurrentPanel => shownPanels[shownPanels.Count - 1];

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Panels appear at once here, so isInstant changes nothing.</summary>
    public void ShowPanel(Panel.Type panelType, bool isPopup, bool isInstant)
    {
        Panel panel = panels.Find(x => x.panelType == panelType);
        panel.isCurrentlyPopup = isPopup || panel.isAlwaysPopup;
        if (!panel.isCurrentlyPopup)
        {
            foreach (Panel shownPanel in shownPanels) shownPanel.gameObject.SetActive(false);
        }
        panel.filterImage.SetActive(panel.isCurrentlyPopup);
        shownPanels.Add(panel);
        panel.gameObject.SetActive(true);
    }

    /// <summary>Closes the current panel and shows the one before; one that stayed open under a popup is left as it is.</summary>
    public void ReturnToPreviousPanel()
    {
        Panel panel = CurrentPanel;
        shownPanels.RemoveAt(shownPanels.Count - 1);
        panel.gameObject.SetActive(false);
        CurrentPanel.gameObject.SetActive(true);
        panel.isCurrentlyPopup = false;
        panel.filterImage.SetActive(false);
    }
}
