using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using TMPro;
using UnityEngine;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Every string literal in the patched method is translated once, when the patch is applied, so
    /// the result is fixed from then on.
    /// </summary>
    private static IEnumerable<CodeInstruction> VanillaMenuLiteralTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ldstr)
            {
                instruction.operand = TranslateVanillaMenuText((string)instruction.operand);
            }

            yield return instruction;
        }
    }

    /// <summary>
    /// Inserts a translation call right after the first load of RemappableKey.ControlName, so that
    /// value is translated at run time. Later loads keep the raw name.
    /// </summary>
    private static IEnumerable<CodeInstruction> MenuKeybindTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        FieldInfo controlNameField = AccessTools.Field(typeof(RemappableKey), nameof(RemappableKey.ControlName));
        MethodInfo translateMethod = AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateVanillaMenuText));
        bool translatedBodyLabel = false;

        foreach (CodeInstruction instruction in VanillaMenuLiteralTranspiler(instructions))
        {
            yield return instruction;

            if (!translatedBodyLabel && instruction.opcode == OpCodes.Ldfld && Equals(instruction.operand, controlNameField))
            {
                // The method takes and returns a string, so the stack stays balanced.
                yield return new CodeInstruction(OpCodes.Call, translateMethod);
                translatedBodyLabel = true;
            }
        }
    }

    private static IEnumerable<CodeInstruction> GameplayLiteralTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ldstr)
            {
                instruction.operand = TranslateVanillaGameplayText((string)instruction.operand);
            }

            yield return instruction;
        }
    }

    /// <summary>
    /// Unlike the keybind patch, every load of levelName is followed by the translation call.
    /// </summary>
    private static IEnumerable<CodeInstruction> GameplayRankTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        FieldInfo levelNameField = AccessTools.Field(typeof(PlayerLevel), nameof(PlayerLevel.levelName));
        MethodInfo translateMethod = AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateGameplayRankName));

        foreach (CodeInstruction instruction in GameplayLiteralTranspiler(instructions))
        {
            yield return instruction;

            if (instruction.opcode == OpCodes.Ldfld && Equals(instruction.operand, levelNameField))
            {
                yield return new CodeInstruction(OpCodes.Call, translateMethod);
            }
        }
    }

    private static IEnumerable<CodeInstruction> ScopedGameplayTranspiler(
        IEnumerable<CodeInstruction> instructions,
        TranslationScope scope)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ldstr)
            {
                instruction.operand = scope.Translate((string)instruction.operand);
            }

            yield return instruction;
        }
    }

    /// <summary>
    /// Swaps the header and table calls for this plugin's renderers and passes a page name derived
    /// from the patched type's name.
    /// </summary>
    private static IEnumerable<CodeInstruction> FormatterLayoutTranspiler(
        IEnumerable<CodeInstruction> instructions,
        MethodBase __originalMethod)
    {
        string pageName = FormatterPageName(__originalMethod.DeclaringType.Name);

        foreach (CodeInstruction instruction in instructions)
        {
            MethodInfo calledMethod = instruction.operand as MethodInfo;
            if ((instruction.opcode == OpCodes.Call || instruction.opcode == OpCodes.Callvirt) && calledMethod != null)
            {
                string replacementMethodName = null;

                if (calledMethod.DeclaringType.FullName == "TerminalFormatter.Header")
                {
                    if (calledMethod.Name == "CreateHeaderWithoutLines")
                        replacementMethodName = nameof(RenderFormatterTitle);
                    if (calledMethod.Name == "CreateNumberedHeader")
                        replacementMethodName = nameof(RenderFormatterTitleWithDetails);
                }

                if (calledMethod.DeclaringType.FullName == "ConsoleTables.ConsoleTable" &&
                    calledMethod.Name == "ToStringCustomDecoration")
                {
                    // Pushed right before the call, so the page becomes the last argument after
                    // the table and the three flags.
                    CodeInstruction pageArgument = new CodeInstruction(OpCodes.Ldstr, pageName);
                    // Branch labels move to the pushed instruction, so a jump to the call still
                    // pushes the page.
                    pageArgument.labels.AddRange(instruction.labels);
                    instruction.labels.Clear();
                    yield return pageArgument;
                    replacementMethodName = nameof(RenderFormatterTable);
                }

                if (replacementMethodName != null)
                {
                    // Call rather than Callvirt, because the replacements are static and the
                    // former instance becomes their first argument.
                    instruction.opcode = OpCodes.Call;
                    instruction.operand = AccessTools.Method(
                        typeof(ScrapDisplayPlugin),
                        replacementMethodName);
                }
            }

            yield return instruction;
        }
    }

    /// <summary>
    /// Adds the page name and whether the call was PadRight. StorePage maps to "Store", and any
    /// other patched method maps to "Moons".
    /// </summary>
    private static IEnumerable<CodeInstruction> BaconTableTranspiler(
        IEnumerable<CodeInstruction> instructions,
        MethodBase __originalMethod)
    {
        string tableName = __originalMethod.Name == "StorePage" ? "Store" : "Moons";

        foreach (CodeInstruction instruction in instructions)
        {
            MethodInfo calledMethod = instruction.operand as MethodInfo;
            if (instruction.opcode == OpCodes.Call &&
                calledMethod != null &&
                calledMethod.DeclaringType.FullName == "BaconTerminal.ModernPages" &&
                (calledMethod.Name == "PadRight" || calledMethod.Name == "PadLeft"))
            {
                CodeInstruction tableArgument = new CodeInstruction(OpCodes.Ldstr, tableName);
                // Labels move to the first pushed instruction, so jumps still push both new
                // arguments.
                tableArgument.labels.AddRange(instruction.labels);
                instruction.labels.Clear();
                yield return tableArgument;
                yield return new CodeInstruction(
                    calledMethod.Name == "PadRight" ? OpCodes.Ldc_I4_1 : OpCodes.Ldc_I4_0);
                instruction.operand = AccessTools.Method(
                    typeof(ScrapDisplayPlugin),
                    nameof(BaconTableCell));
            }

            yield return instruction;
        }
    }
}
