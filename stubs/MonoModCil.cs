// Stand-in for MonoMod.Cil, MonoMod's IL cursor API. MonoMod's IL rewriting is not served and
// not rebuilt: the cursor walks and edits a plain list of Mono.Cecil instructions, and a delegate
// it is asked to emit is only kept.
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod
{
    public static class MonoModStandIn
    {
    }
}

namespace MonoMod.Cil
{
    public enum MoveType
    {
        Before,
        AfterLabel,
        After
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public readonly List<Instruction> Instrs = new List<Instruction>();
        public readonly List<Delegate> EmittedDelegates = new List<Delegate>();
    }

    public class ILCursor
    {
        public ILContext Context { get; }
        public int Index { get; set; }

        public ILCursor(ILContext context)
        {
            Context = context;
        }

        public ILCursor GotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            for (int i = Index; i + predicates.Length <= Context.Instrs.Count; i++)
            {
                int matched = 0;
                while (matched < predicates.Length && predicates[matched](Context.Instrs[i + matched]))
                {
                    matched++;
                }
                if (matched == predicates.Length)
                {
                    Index = moveType == MoveType.After ? i + predicates.Length : i;
                    return this;
                }
            }
            throw new KeyNotFoundException("ILCursor: no match found for the pattern");
        }

        /// <summary>
        /// Returns the cursor unchanged, unlike MonoMod, which moves branches aimed at the next
        /// instruction onto the cursor so that emitted code is reached; MoveType.AfterLabel in
        /// GotoNext likewise acts as Before here.
        /// </summary>
        public ILCursor MoveAfterLabels() => this;

        public ILCursor Emit(OpCode opcode, int operand)
        {
            Context.Instrs.Insert(Index++, Instruction.Create(opcode, operand));
            return this;
        }

        public int EmitDelegate<T>(T cb) where T : Delegate
        {
            // Adds no instruction and leaves Index unchanged, while MonoMod inserts the calls that
            // invoke the delegate at the cursor.
            Context.EmittedDelegates.Add(cb);
            return Context.EmittedDelegates.Count - 1;
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdarg(this Instruction instr, int index) =>
            instr.OpCode == OpCodes.Ldarg && instr.Operand is int i && i == index
            || instr.OpCode == OpCodes.Ldarg_0 && index == 0
            || instr.OpCode == OpCodes.Ldarg_1 && index == 1
            || instr.OpCode == OpCodes.Ldarg_2 && index == 2
            || instr.OpCode == OpCodes.Ldarg_3 && index == 3;

        public static bool MatchLdfld(this Instruction instr, FieldInfo field) => instr.OpCode == OpCodes.Ldfld && Is(instr.Operand as MemberReference, field);

        public static bool MatchLdsfld(this Instruction instr, FieldInfo field) => instr.OpCode == OpCodes.Ldsfld && Is(instr.Operand as MemberReference, field);

        public static bool MatchCallOrCallvirt(this Instruction instr, MethodBase method) => (instr.OpCode == OpCodes.Call || instr.OpCode == OpCodes.Callvirt) && Is(instr.Operand as MemberReference, method);

        static bool Is(MemberReference reference, MemberInfo member) => reference != null && member != null && reference.Name == member.Name && reference.DeclaringType.FullName == member.DeclaringType.FullName;
    }
}
