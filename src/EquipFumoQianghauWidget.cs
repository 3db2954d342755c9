/*
 * Declares an empty SanguoPanel subclass that adds no members.
 */
using UnityEngine;

public class EquipFumoQianghauWidget : SanguoPanel {
}
