#!/usr/bin/env bash
# Creates the network namespace that discovery runs in (run as root): a veth pair inside it with
# IPv4 addresses, lo up and a route for multicast, so mDNS never leaves the machine.
set -eu
NS=zenvatix
ip netns list | grep -qw "$NS" && exit 0
ip netns add "$NS"
ip -n "$NS" link add zvx0 type veth peer name zvx1
ip -n "$NS" addr add 10.213.0.1/24 dev zvx0
ip -n "$NS" addr add 10.213.0.2/24 dev zvx1
ip -n "$NS" link set lo up
ip -n "$NS" link set zvx0 up
ip -n "$NS" link set zvx1 up
ip -n "$NS" route add 224.0.0.0/4 dev zvx0
