/*
 * Pointer-level helpers for a native node-based container that pairs int keys with observer
 * pointers, read and written at fixed byte offsets on 32-bit addresses. The container keeps its
 * head node at +4 and its element count at +8. A node has links at +0, +4 and +8, its key/value
 * pair from +12, and flag bytes at +20 and +21; a nonzero +21 marks the head. Iterators are two
 * words, owning container at +0 and node at +4. Most allocator and constructor helpers return
 * their argument unchanged.
 */
using ImporterWrapper;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConstIteratorNotEquals(std.ListContainer.const_iterator* left, std.ListContainer.const_iterator* right)
	{
		// Both iterators must belong to the same non-null container; otherwise the
		// invalid-parameter handler is called before the node pointers are compared.
		uint num = (uint)(*(int*)left);
		if (num == 0 || (int)num != *(int*)right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((int)left + 4) != *(int*)((int)right + 4);
	}

	internal unsafe static int* GetNodeValuePointer(std.NodePairBase._Node* node)
	{
		return (int*)((int)node + 12);
	}

	internal unsafe static std.ListContainer* InitializeList(std.ListContainer* list, std.ArgHolder* arg, std.AllocatorRef* allocator)
	{
		std.ArgHolder argCopy = *arg;
		// An empty container is a single head node whose three links all point to itself, with its
		// head flag set and a count of zero.
		std.NodePairBase._Node* ptr = Module1.AllocateHeadNode(list);
		*(int*)((int)list + 4) = (int)ptr;
		*(sbyte*)((int)ptr + 21) = 1;
		*(int*)((int)ptr + 4) = (int)ptr;
		*(int*)ptr = (int)ptr;
		*(int*)((int)ptr + 8) = (int)ptr;
		*(int*)((int)list + 8) = 0;
		return list;
	}

	internal unsafe static std.ListContainer.iterator* CreateIteratorAtKey(std.ListContainer* list, std.ListContainer.iterator* iterator, int* key)
	{
		std.NodePairBase._Node* ptr = Module1.FindNodeByKey(list, key);
		*(int*)iterator = 0;
		*(int*)((int)iterator + 4) = (int)ptr;
		// The owner slot is written last, after the null check; a null container triggers the
		// invalid-parameter handler.
		if (list == null)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = (int)list;
		return iterator;
	}

	internal unsafe static void FreeNodeTree(std.ListContainer* list, std.NodePairBase._Node* rootNode)
	{
		std.NodePairBase._Node* ptr = rootNode;
		// Frees a subtree. For each node it recurses into the link at +8, then moves along the
		// link at +0, deleting as it goes, and stops at any node whose +21 flag is set, so the
		// head is never freed here. Passing the head itself frees nothing.
		if (*(sbyte*)((int)rootNode + 21) == 0)
		{
			do
			{
				Module1.FreeNodeTree(list, *(std.NodePairBase._Node**)((int)ptr + 8));
				std.NodePairBase._Node* ptr2 = *(std.NodePairBase._Node**)ptr;
				Module1.delete(rootNode);
				rootNode = ptr2;
				ptr = ptr2;
			}
			while (*(sbyte*)((int)ptr + 21) == 0);
		}
	}

	internal unsafe static std.NodePairBase._Node** GetHeadNode(std.ListContainer* list)
	{
		return *(std.NodePairBase._Node***)((int)list + 4);
	}

	internal unsafe static std.NodePairBase._Node** GetHeadLeftLink(std.ListContainer* list)
	{
		// Adding 2 to a node-pointer pointer moves 8 bytes, so this returns the head's +8 link;
		// GetHeadRightLink adds 1 to reach +4.
		return *(std.NodePairBase._Node***)((int)list + 4) + 2;
	}

	internal unsafe static std.NodePairBase._Node** GetHeadRightLink(std.ListContainer* list)
	{
		return *(std.NodePairBase._Node***)((int)list + 4) + 1;
	}

	internal unsafe static std.AllocatorRef* AllocatorSelf(std.AllocatorRef* allocator)
	{
		return allocator;
	}

	internal unsafe static std.ListContainer.iterator* MakeIterator(std.ListContainer.iterator* iterator, std.NodePairBase._Node* node, std.ListContainer* list)
	{
		*(int*)iterator = 0;
		*(int*)((int)iterator + 4) = (int)node;
		if (list == null)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = (int)list;
		return iterator;
	}

	internal unsafe static std.ListContainer.iterator* IteratorIncrement(std.ListContainer.iterator* iterator)
	{
		// Forwards to IncrementIteratorNode, while IteratorAdvance uses StepIteratorNode instead.
		Module1.IncrementIteratorNode((std.ListContainer.const_iterator*)iterator);
		return iterator;
	}

	internal unsafe static std.ListContainer.const_iterator* ResetConstIterator(std.ListContainer.const_iterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((int)iterator + 4) = 0;
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ConstIteratorEquals(std.ListContainer.const_iterator* left, std.ListContainer.const_iterator* right)
	{
		uint num = (uint)(*(int*)left);
		if (num == 0 || (int)num != *(int*)right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((int)left + 4) == *(int*)((int)right + 4);
	}

	internal unsafe static std.NodePairBase._Node* GetConstIteratorNode(std.ListContainer.const_iterator* iterator)
	{
		return *(std.NodePairBase._Node**)((int)iterator + 4);
	}

	internal unsafe static std.NodePair* MakePair(std.NodePair* pair, int* first, CDeviceObserverImpl** second)
	{
		*(int*)pair = *first;
		*(int*)((int)pair + 4) = *(int*)second;
		return pair;
	}

	internal unsafe static std.ZeroWrapper* ZeroInitWrapper(std.ZeroWrapper* wrapper)
	{
		*(int*)wrapper = 0;
		return wrapper;
	}

	internal unsafe static sbyte* GetIsHeadFlagPointer(std.NodePairBase._Node* node)
	{
		return (sbyte*)((int)node + 21);
	}

	internal unsafe static std.NodePairBase._Node** AsNodeLink(std.NodePairBase._Node* node)
	{
		return (std.NodePairBase._Node**)node;
	}

	internal unsafe static std.NodePairBase._Node** GetRightLinkPointer(std.NodePairBase._Node* node)
	{
		return (std.NodePairBase._Node**)((int)node + 4);
	}

	internal unsafe static std.NodePairBase._Node** GetLeftLinkPointer(std.NodePairBase._Node* node)
	{
		return (std.NodePairBase._Node**)((int)node + 8);
	}

	internal unsafe static std.NodePair* GetNodeValueObject(std.NodePairBase._Node* node)
	{
		return (std.NodePair*)((int)node + 12);
	}

	internal unsafe static uint GetSize(std.ListContainer* list)
	{
		return (uint)(*(int*)((int)list + 8));
	}

	internal unsafe static std.ObjectHolder* InitObjectHolder(std.ObjectHolder* holder, std.ArgHolder* arg, std.AllocatorRef* allocator)
	{
		// The argument is copied and dropped, and the holder is returned unchanged;
		// InitRebindAllocator, InitNodePairBase and InitArgPointer likewise change nothing.
		std.ArgHolder argCopy = *arg;
		return holder;
	}

	internal unsafe static int* AsIntPointer(std.NodePair* pair)
	{
		return (int*)pair;
	}

	[SpecialName]
	internal static unsafe std.AllocatorRef* AssignAllocator(std.AllocatorRef* allocator, std.AllocatorRef* source)
	{
		// Assignment leaves the target as it was and returns it; the source is not read.
		return allocator;
	}

	internal unsafe static void DeallocateNode(std.NodeAllocator* allocator, std.NodePairBase._Node* node, uint count)
	{
		// The count is ignored, and exactly one node is deleted.
		Module1.delete(node);
	}

	internal unsafe static void DestroyNodeNoop(std.NodeAllocator* allocator, std.NodePairBase._Node* node)
	{
	}

	internal unsafe static void DestroyNodeLinkNoop(std.NodeLinkAllocator* allocator, std.NodePairBase._Node** link)
	{
	}

	internal unsafe static std.ListContainer.iterator* IteratorAdvance(std.ListContainer.iterator* iterator)
	{
		Module1.StepIteratorNode((std.ListContainer.const_iterator*)iterator);
		return iterator;
	}

	internal unsafe static std.ListContainer.const_iterator* BindConstIterator(std.ListContainer.const_iterator* iterator, std.NodePairBase._Node* node, std.ListContainer* list)
	{
		*(int*)iterator = 0;
		*(int*)((int)iterator + 4) = (int)node;
		if (list == null)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)iterator = (int)list;
		return iterator;
	}

	internal unsafe static std.ListContainer.const_iterator* AdvanceConstIterator(std.ListContainer.const_iterator* iterator)
	{
		Module1.IncrementIteratorNode(iterator);
		return iterator;
	}

	/// <summary>
	/// Flag byte at +20, next to the head flag at +21.
	/// </summary>
	internal unsafe static sbyte* GetHeadFlagAt20(std.NodePairBase._Node* node)
	{
		return (sbyte*)((int)node + 20);
	}

	internal unsafe static uint GetMaxSize(std.ListContainer* list)
	{
		// Returns a fixed limit, the same value GetAllocatorMaxSize returns; the container
		// argument is not read.
		return 536870911u;
	}

	internal unsafe static std.RebindAllocator* InitRebindAllocator(std.RebindAllocator* allocator, std.ArgHolder* arg, std.AllocatorRef* source)
	{
		std.ArgHolder argCopy = *arg;
		return allocator;
	}

	internal unsafe static std.ListContainer.const_iterator* ConstIteratorStep(std.ListContainer.const_iterator* iterator)
	{
		Module1.StepIteratorNode(iterator);
		return iterator;
	}

	internal unsafe static std.NodePairBase* InitNodePairBase(std.NodePairBase* nodePairBase, std.ArgHolder* arg, std.AllocatorRef* allocator)
	{
		std.ArgHolder argCopy = *arg;
		return nodePairBase;
	}

	internal unsafe static uint GetAllocatorMaxSize(std.AllocatorRef* allocator)
	{
		return 536870911u;
	}

	internal unsafe static void AssignNodeLink(std.NodeLinkAllocator* allocator, std.NodePairBase._Node** target, std.NodePairBase._Node** value)
	{
		// A null target skips the copy, so the value pointer is read only when the target is
		// non-null.
		if (target != null)
		{
			*(int*)target = *(int*)value;
		}
	}

	internal unsafe static std.ArgPointer* InitArgPointer(std.ArgPointer* argPointer, std.ArgHolder arg)
	{
		return argPointer;
	}

	internal unsafe static void FreeNodeNoop(std.NodePairBase._Node* node)
	{
	}

	internal unsafe static void ReleaseNodeLinkNoop(std.NodePairBase._Node** link)
	{
	}

	internal unsafe static std.NodeLinkAllocator* AllocatorLinkSelf(std.NodeLinkAllocator* allocator, std.AllocatorRef* source)
	{
		return allocator;
	}

	internal unsafe static std.NodeAllocator* NodeAllocatorSelf(std.NodeAllocator* allocator, std.AllocatorRef* source)
	{
		return allocator;
	}

	internal unsafe static void AssignLink(std.NodePairBase._Node** target, std.NodePairBase._Node** value)
	{
		if (target != null)
		{
			*(int*)target = *(int*)value;
		}
	}
}
